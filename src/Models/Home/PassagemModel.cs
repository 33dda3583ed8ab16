/*
 * Carries ConsideracaoPassagemDto items to the view along with the nullable project owner Id, the
 * current user's Id and the UsuarioEhSuperior flag.
 */
using System.Collections.Generic;
using System.Web;
using Lansazo.AlphaBook.Dominio;
using Lansazo.AlphaBook.Dominio.DTO.Projeto;


namespace Lansazo.AlphaBook.Models.Home
{
    public class PassagemModel
    {
        public int? IdDonoProjeto { get; set; }
        public int IdUsuarioAtual { get; set; }
        public IEnumerable<ConsideracaoPassagemDto> Consideracoes { get; set; }
        public bool UsuarioEhSuperior { get; set; }
    }
}
