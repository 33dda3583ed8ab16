/*
 * Runs a paged link search through the project service using the bound ordering, page and term.
 * With no model it returns an empty list.
 */
using Lansazo.AlphaBook.Dominio.DTO;
using System.Collections.Generic;

using Lansazo.AlphaBook.Servicos.Contratos;
using Resource.Services;

namespace Lansazo.AlphaBook.Models.Admin
{
    public class PesquisaLinkModel : BaseModelPesquisa
    {
        public string termo { get; set; }

        public static IEnumerable<LinkDto> CriarModel(PesquisaLinkModel model = null)
        {
            if (model == null) { return new List<LinkDto>(); }

            IEnumerable<LinkDto> links;

            using (var client = new Client<IServicoProjeto>())
            {
                // ordenacao and tipo must hold values, since both are read through .Value.
                links = client.Proxy.ListarLink(model.ordenacao.Value, model.tipo.Value, model.pagina, model.termo);
            }

            return links;
        }
    }
}
