/*
 * Turns a project recommendation form into an IndicacaoProjeto. The project is referenced only by
 * Id, each recipient DTO becomes a Usuario with just Id and Email, and the sender is the given
 * user Id.
 */
using Lansazo.AlphaBook.Dominio;
using Lansazo.AlphaBook.Dominio.DTO;
using System.Collections.Generic;
using System.Linq;
using System.Web;

namespace Lansazo.AlphaBook.Models.Home
{
    public class IndicarProjetoModel
    {
        public long ProjetoId { get; set; }
        public IEnumerable<UsuarioDto> Usuarios { get; set; }

        public IndicacaoProjeto CriarDominio(int usuarioId)
        {
            return new IndicacaoProjeto
            {
                Projeto = new DadosProjeto { Id = this.ProjetoId },
                Usuarios = Usuarios.Select(u => new Usuario() { Id = u.Id, Email = u.Email }),
                Usuario = new Usuario() { Id = usuarioId }
            };
        }
    }
}
