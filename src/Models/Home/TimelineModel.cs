/*
 * Builds the home timeline view model from the timeline service: the posts, converted to
 * PostagemModel, and the privacy options.
 */
using System.Collections.Generic;
using System.Linq;
using System.Web;
using Lansazo.AlphaBook.Dominio;
using Lansazo.AlphaBook.Servicos.Contratos;
using Resource.Services;

namespace Lansazo.AlphaBook.Models.Home
{
    public class TimelineModel
    {
        public IEnumerable<PostagemModel> Posts { get; set; }
        public IEnumerable<Privacidade> Privacidades { get; set; }

        /// <summary>
        /// Loads at most four home timeline posts (the service's Top argument) and the privacy
        /// options.
        /// </summary>
        public static TimelineModel CriarModel(int usuarioId, long departamentoId, bool administrador, bool homeInicial)
        {
            var model = new TimelineModel();
            using (var clientTimeline = new Client<IServicoTimeline>())
            {
                // Select is deferred, so PostagemModel.CriarModel runs for each post when Posts is
                // enumerated, and runs again on every later enumeration.
                model.Posts = clientTimeline.Proxy.ListarPostsTimelineHome(usuarioId, departamentoId, null, null, null, 4).Select(s => PostagemModel.CriarModel(s, usuarioId, administrador, homeInicial));
                model.Privacidades = clientTimeline.Proxy.ListarPrivacidade();
            }
            return model;
        }
    }
}
