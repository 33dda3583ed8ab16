/*
 * Runs a paged email search through the email service from the bound filter values, or returns an
 * empty list when no model is passed.
 */
using System.Collections.Generic;
using Lansazo.AlphaBook.Dominio.DTO;
using Resource.Services;
using Lansazo.AlphaBook.Servicos.Contratos;
using System.Web;

namespace Lansazo.AlphaBook.Models.Admin
{
    public class PesquisaEmailModel : BaseModelPesquisa
    {
        public string termo { get; set; }

        public static IEnumerable<EmailDto> CriarModel(PesquisaEmailModel model = null)
        {
            if (model == null)
            {
                return new List<EmailDto>();
            }

            IEnumerable<EmailDto> emails;

            using (var client = new Client<IServicoEmail>())
            {
                // ordenacao and tipo must hold values, because both are read through .Value.
                emails = client.Proxy.ListarEmail(model.ordenacao.Value, model.tipo.Value, model.pagina, model.termo);
            }

            return emails;
        }
    }
}
