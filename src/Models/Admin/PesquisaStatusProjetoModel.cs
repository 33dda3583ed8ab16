/*
 * Runs a paged project-status search through the project service. It filters by status, department
 * and term with the bound ordering and paging, or returns an empty list when no model is given.
 */
using Lansazo.AlphaBook.Dominio.DTO;
using System.Collections.Generic;

using Lansazo.AlphaBook.Servicos.Contratos;
using Resource.Services;

namespace Lansazo.AlphaBook.Models.Admin
{
    public class PesquisaStatusProjetoModel : BaseModelPesquisa
    {
        public long? statusId { get; set; }
        public long? departamentoId { get; set; }
        public string termo { get; set; }


        public static IEnumerable<StatusProjetoDto> CriarModel(PesquisaStatusProjetoModel model = null)
        {
            if (model == null) { return new List<StatusProjetoDto>(); }

            IEnumerable<StatusProjetoDto> status;

            using (var client = new Client<IServicoProjeto>())
            {
                // Unlike the email and link searches, ordering, type and page size are passed
                // through as nullable values, so unset ones reach the service as null.
                status = client.Proxy.ListarStatusProjetos(statusId: model.statusId, departamentoId: model.departamentoId, termo: model.termo, ordenacao: model.ordenacao, tipo: model.tipo, pagina: model.pagina, tamanhoPagina: model.tamanhoPagina);
            }

            return status;
        }
    }
}
