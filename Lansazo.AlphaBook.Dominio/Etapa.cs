/*
 * A timeline stage by Id and name, used by timeline entries and postings.
 */
namespace Lansazo.AlphaBook.Dominio
{
    public class Etapa
    {
        public long Id { get; set; }
        public string Nome { get; set; }
    }
}
