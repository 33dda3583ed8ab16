/*
 * Taxonomy node that can point to a parent by id, with a template flag and departments.
 */
namespace Lansazo.AlphaBook.Dominio
{
    public class Taxonomia
    {
        public long Id { get; set; }
        public string Nome { get; set; }
        public long? TaxonomiaPaiId { get; set; }
        public bool Template { get; set; }
        public System.Collections.Generic.List<Departamento> Departamentos { get; set; }
    }
}
