/*
 * Holds taxonomy input: optional department and parent ids, a name and a template flag.
 */
namespace Lansazo.AlphaBook.Models
{
    public class TaxonomiaModel
    {
        public long? DepartamentoId { get; set; }
        public long? TaxonomiaPaiId { get; set; }
        public string TaxonomiaNome { get; set; }
        public bool Template { get; set; }
    }    
}
