/*
 * A phone as the screen shows it: DDD and number apart, with its type's id and description.
 */
namespace Lansazo.AlphaBook.Dominio.DTO
{
    public class TelefoneDTO
    {
        public long Id { get; set; }
        public string DDD { get; set; }
        public string Numero { get; set; }
        public int IdTipoTelefone { get; set; }
        public string DescricaoTipoTelefone { get; set; }
    }
}
