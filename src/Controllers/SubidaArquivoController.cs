/*
 * Renders the file upload partial with a TimelineModel in which only Privacidades is filled, from
 * the timeline service's privacy list; the client is disposed once the result is returned.
 */
using System.Web.Mvc;
using Lansazo.AlphaBook.Dominio;
using Lansazo.AlphaBook.Models.Home;
using Lansazo.AlphaBook.Servicos.Contratos;
using Resource.Core;
using Resource.Services;
using Resource.Services.FaultContracts;
using Resource.Web.Extensions;

namespace Lansazo.AlphaBook.Controllers
{
    public class SubidaArquivoController : BaseController
    {
        public ActionResult SubirArquivo()
        {
            using (var client = new Client<IServicoTimeline>())
            {
                TimelineModel model = new TimelineModel();
                model.Privacidades = client.Proxy.ListarPrivacidade();
                return PartialView(model);
            }
        }
    }
}
