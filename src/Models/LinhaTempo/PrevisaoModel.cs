/*
 * Loads one project stage's baseline and forecast dates as formatted strings for editing, and
 * CriarDominio turns the edited forecast back into a domain stage.
 */
using Lansazo.AlphaBook.Dominio;
using Lansazo.AlphaBook.Servicos.Contratos;
using Resource.Services;

namespace Lansazo.AlphaBook.Models.LinhaTempo
{
    public class PrevisaoModel
    {
        public long ProjetoId { get; set; }
        public long EtapaId { get; set; }
        public string EtapaNome { get; set; }
        public string DataBaseline { get; set; }
        public string DataPrevisao { get; set; }

        /// <summary>
        /// When the service returns no stage, the model keeps its defaults: EtapaId 0 and null
        /// strings. ProjetoId is not set here in either case.
        /// </summary>
        public static PrevisaoModel CriarModel(long projetoId, long etapaId)
        {
            using (var client = new Client<IServicoProjeto>())
            {
                var model = new PrevisaoModel();
                var etapa = client.Proxy.ObterEtapaLinhaTempo(projetoId, etapaId);
                if (etapa != null)
                {
                    model.EtapaId = etapa.Etapa.Id;
                    model.EtapaNome = etapa.Etapa.Nome;
                    model.DataBaseline = etapa.DataBaseline.ToStringFormat();
                    // A missing forecast leaves DataPrevisao null instead of formatting it.
                    if (etapa.DataPrevisao.HasValue)
                        model.DataPrevisao = etapa.DataPrevisao.Value.ToStringFormat();
                }
                return model;
            }
        }

        /// <summary>
        /// Only the stage id and the parsed forecast go back; the baseline string is not converted.
        /// </summary>
        public EtapaLinhaTempo CriarDominio()
        {
            return new EtapaLinhaTempo
            {
                Etapa = new Etapa { Id = EtapaId },
                DataPrevisao = DataPrevisao.ToDateTimeNullable()
            };
        }
    }
}
