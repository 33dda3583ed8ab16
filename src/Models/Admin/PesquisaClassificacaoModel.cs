/*
 * Runs a paged classification search from the filter values bound to this model. With no model it
 * returns an empty list. Otherwise it passes taxonomy, privacy, term, ordering and paging on to
 * the taxonomy service.
 */
using System;
using System.Collections.Generic;
using Lansazo.AlphaBook.Dominio.DTO;
using Resource.Services;
using Lansazo.AlphaBook.Servicos.Contratos;
using System.Web;

namespace Lansazo.AlphaBook.Models.Admin
{
    public class PesquisaClassificacaoModel : BaseModelPesquisa
    {
        public Int64? taxonomiaId { get; set; }
        public Int64? privacidadeId { get; set; }
        public string termo { get; set; }

        public static IEnumerable<ClassificacaoTaxonomiaDto> CriarModel(PesquisaClassificacaoModel model = null)
        {
            if (model == null)
            {
                return new List<ClassificacaoTaxonomiaDto>();
            }

            IEnumerable<ClassificacaoTaxonomiaDto> classificacoes;

            using (var client = new Client<IServicoTaxonomia>())
            {
                // The classification id filter is passed as null. A missing page size becomes 0
                // through GetValueOrDefault.
                classificacoes = client.Proxy.ListarClassificacoes(null, taxonomiaId: model.taxonomiaId, privacidadeId: model.privacidadeId,
                    termo: model.termo, ordenacao: model.ordenacao, tipo: model.tipo, pagina: model.pagina, tamanhoPagina: model.tamanhoPagina.GetValueOrDefault());
            }

            return classificacoes;
        }
    }
}
