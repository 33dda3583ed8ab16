/*
 * A link with its name, Url, icon and the id of its user.
 */
namespace Lansazo.AlphaBook.Dominio
{
    public class Link
    {
        public int Id { get; set; }
        public string Nome { get; set; }
        public string Url { get; set; }
        public IconeLink Icone { get; set; }
        public int UsuarioId { get; set; }
    }
}
