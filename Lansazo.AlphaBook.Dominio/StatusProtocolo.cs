/*
 * Status as Protocolo.Status holds it: long Id, Nome, Descricao.
 */
namespace Lansazo.AlphaBook.Dominio
{
    public class StatusProtocolo
    {
        public long Id { get; set; }
        public string Nome { get; set; }
        public string Descricao { get; set; }
    }
}
