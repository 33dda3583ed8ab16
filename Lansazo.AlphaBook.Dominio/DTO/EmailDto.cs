/*
 * Flat form of a project's e-mail text. CriarDominio copies the id, name, subject and description
 * into Email, leaving IdProjeto and Ativo behind.
 */
namespace Lansazo.AlphaBook.Dominio.DTO
{
    public class EmailDto
    {
        public long Id { get; set; }
        public string Nome { get; set; }
        public string Assunto { get; set; }
        public string Descricao { get; set; }
        public long IdProjeto { get; set; }

        /// <summary>
        /// Se o e-mail deste texto é enviado (email.ativo).
        /// </summary>
        public bool Ativo { get; set; }

        public Email CriarDominio()
        {
            return new Email { Id = Id, Nome = Nome, Assunto = Assunto, Descricao = Descricao };
        }
    }
}
