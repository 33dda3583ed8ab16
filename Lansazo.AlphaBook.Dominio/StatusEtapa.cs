/*
 * Plain data holder pairing a long Id with a Nome.
 */
namespace Lansazo.AlphaBook.Dominio
{
    public class StatusEtapa
    {
        public long Id { get; set; }
        public string Nome { get; set; }
    }
}
