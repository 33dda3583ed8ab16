/*
 * A department by Id and name; the CriarDominio methods build it with only Id set.
 */
namespace Lansazo.AlphaBook.Dominio
{
    public class Departamento
    {
        public long Id { get; set; }
        public string Nome { get; set; }
    }
}
