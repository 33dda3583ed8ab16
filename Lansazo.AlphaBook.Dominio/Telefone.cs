/*
 * Phone entry: area code and number kept as strings, plus the type's id and description.
 */
namespace Lansazo.AlphaBook.Dominio
{
    public class Telefone
    {
        public long Id { get; set; }
        public string DDD { get; set; }
        public string Numero { get; set; }
        public int IdTipoTelefone { get; set; }
        public string DescricaoTipoTelefone { get; set; }
    }
}
