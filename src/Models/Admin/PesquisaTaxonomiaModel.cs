using System;
using System.Collections.Generic;
using Lansazo.AlphaBook.Dominio.DTO;
using Resource.Services;
using Lansazo.AlphaBook.Servicos.Contratos;
using System.Linq;
using System.Web;

namespace Lansazo.AlphaBook.Models.Admin
{
    public class PesquisaTaxonomiaModel : BaseModelPesquisa
    {
        public bool template { get; set; }
        public Int64? taxonomiaId { get; set; }
        public Int64? departamentoId { get; set; }
        public string termo { get; set; }

        /// <summary>
        /// Returns an empty list for a null model. Otherwise lists taxonomies and fills each one's
        /// departments.
        /// </summary>
        public static IEnumerable<TaxonomiaDto> CriarModel(PesquisaTaxonomiaModel model = null)
        {
            if (model == null)
            {
                return new List<TaxonomiaDto>();
            }

            IEnumerable<TaxonomiaDto> taxonomias;

            using (var client = new Client<IServicoDocumento>())
            {
                taxonomias = client.Proxy.ListarTaxonomiaDocumentos(model.taxonomiaId, model.departamentoId, model.termo, model.ordenacao, model.tipo, model.pagina, model.tamanhoPagina, model.template);
                //Remove as duplicatas
                taxonomias = taxonomias.GroupBy(x => x.Id).Select(x => x.First());
            }

            // One departments call per taxonomy. The grouping is lazy and runs again on each
            // enumeration, but over the same service result, so every pass yields the same objects
            // with their departments set.
            foreach (var taxonomia in taxonomias)
            {
                using (var client = new Client<IServicoDepartamento>())
                {
                    taxonomia.Departamentos = client.Proxy.ListarDepartamentosTaxonomia(taxonomia.Id);
                }
            }

            return taxonomias;
        }
    }
}
