/*
 * Builds the edit model for a classification. An existing classification is fetched from the
 * taxonomy service by id. A new one starts from just its taxonomy id and name. In both cases the
 * privacy options come from the timeline service.
 */
using System.Collections.Generic;
using Lansazo.AlphaBook.Dominio.DTO;
using Resource.Services;
using Lansazo.AlphaBook.Servicos.Contratos;
using System.Linq;
using System.Web;
using Lansazo.AlphaBook.Dominio;

namespace Lansazo.AlphaBook.Models.Admin
{
    public class ClassificacaoModel
    {
        public IEnumerable<Privacidade> Privacidades { get; set; }
        public ClassificacaoTaxonomiaDto ClassificacaoEdicao { get; set; }

        public ClassificacaoModel CriarModelEdicao(long? Id, long? taxonomiaId, string nome = null)
        {
            var model = new ClassificacaoModel();

            if (Id.HasValue)
            {
                using (var client = new Client<IServicoTaxonomia>())
                {
                    // Asks for page 1 at 20 per page with only the classification id as a filter,
                    // then takes the first item. First throws if the service returns nothing for
                    // that id.
                    model.ClassificacaoEdicao = client.Proxy.ListarClassificacoes(classificacaoId: Id, taxonomiaId: null, privacidadeId: null,
                        termo: null, ordenacao: null, tipo: null, pagina: 1, tamanhoPagina: 20).First();
                }
            }
            else
            {
                // A missing taxonomiaId becomes 0 through GetValueOrDefault.
                model.ClassificacaoEdicao = new ClassificacaoTaxonomiaDto { IdTaxonomia = taxonomiaId.GetValueOrDefault(), NomeTaxonomia = nome };
            }

            using (var client = new Client<IServicoTimeline>())
            {
                model.Privacidades = client.Proxy.ListarPrivacidade();
            }

            return model;
        }
    }
}
