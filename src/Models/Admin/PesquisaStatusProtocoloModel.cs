/*
 * Runs a paged protocol-status search through the protocol service using the bound ordering, page
 * and term, or returns an empty list when no model is given.
 */
using Lansazo.AlphaBook.Dominio.DTO;
using System.Collections.Generic;

using Lansazo.AlphaBook.Servicos.Contratos;
using Resource.Services;

namespace Lansazo.AlphaBook.Models.Admin
{
    public class PesquisaStatusProtocoloModel : BaseModelPesquisa
    {
        public long? statusId { get; set; }
        public string termo { get; set; }

        public static IEnumerable<StatusProtocoloDto> CriarModel(PesquisaStatusProtocoloModel model = null)
        {
            if (model == null) { return new List<StatusProtocoloDto>(); }

            IEnumerable<StatusProtocoloDto> status;

            using (var client = new Client<IServicoProtocolo>())
            {
                // ordenacao and tipo must hold values, because both are unwrapped with .Value.
                status = client.Proxy.ListarStatusProtocolo(model.ordenacao.Value, model.tipo.Value, model.pagina, model.termo);
            }

            return status;
        }
    }
}
