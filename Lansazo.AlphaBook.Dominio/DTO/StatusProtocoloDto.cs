/*
 * Carries a protocol status from the screen; CriarDominio copies its Id, Nome and Descricao into a
 * new StatusProtocolo.
 */
namespace Lansazo.AlphaBook.Dominio.DTO
{
    public class StatusProtocoloDto
    {
        public long Id { get; set; }
        public string Nome { get; set; }
        public string Descricao { get; set; }

        public StatusProtocolo CriarDominio()
        {
            return new StatusProtocolo { Id = Id, Nome = Nome, Descricao = Descricao };
        }
    }
}
