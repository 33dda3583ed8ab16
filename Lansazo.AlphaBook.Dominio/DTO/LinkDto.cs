/*
 * A link's data as shown on screen, which CriarDominio turns into a Link owned by the given user.
 */
namespace Lansazo.AlphaBook.Dominio.DTO
{
    public class LinkDto
    {
        public int Id { get; set; }
        public string Nome { get; set; }
        public string Url { get; set; }
        public int IconeId { get; set; }
        public string NomeIcone { get; set; }

        public Link CriarDominio(int usuarioId)
        {
            // The icon is built from IconeId alone; NomeIcone is not carried into the domain
            // object.
            return new Link { Id = Id, Nome = Nome, Url = Url, Icone = new IconeLink { Id = IconeId }, UsuarioId = usuarioId };
        }
    }
}
