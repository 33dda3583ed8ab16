/*
 * Maps an FAQ entry between the form, its DTO and the Faq domain object; CriarDominio stamps the
 * given user id as author, and PreencherModel copies only id, title and description.
 */
using Lansazo.AlphaBook.Dominio;
using Lansazo.AlphaBook.Dominio.DTO;

namespace Lansazo.AlphaBook.Models.Home
{
    public class FaqModel
    {
        public int Id { get; set; }
        public string Titulo { get; set; }
        public string Descricao { get; set; }

        public Faq CriarDominio(int usuarioId)
        {
            return new Faq { Id = Id, Descricao = Descricao, Titulo = Titulo, Usuario = new Usuario { Id = usuarioId } };
        }

        public static FaqModel PreencherModel(FaqDto faq)
        {
            return new FaqModel { Id = faq.Id, Descricao = faq.Descricao, Titulo = faq.Titulo };
        }

    }
}
