/*
 * Handles the map of a project: it renders the map partial view, imports land coordinates from an
 * uploaded KML file, and exports a project's stored coordinates as a KML download. The import and
 * export actions read or write through the IServicoProjeto proxy. They rely on MapaModel to parse
 * KML into CoordenadaTerreno items and to build the KML stream back from them. The project, user
 * and department values sent to the services come from the current Sessao.
 */
namespace Lansazo.AlphaBook.Controllers
{
    #region [ Using ]

    using Componentes;
    using Dominio.DTO;
    using Lansazo.AlphaBook.Dominio.DTO.Projeto;
    using Lansazo.AlphaBook.Models.Home;
    using Resource.Services;
    using Resource.Services.FaultContracts;
    using Servicos.Contratos;
    using System;
    using System.Collections.Generic;
    using System.ServiceModel;
    using System.Web;
    using System.Web.Mvc;

    #endregion

    public class MapaController : BaseController
    {

        #region [ Métodos ]

        [HttpGet]
        public ActionResult Index(long? projetoId, bool? homeInicial, bool edicao = false)
        {
            // Sessao.Usuario.Id.Value throws if the session user has no Id, so this action needs a
            // logged-in user with an Id.
            var model = new MapaModel(projetoId, Sessao.Usuario.Departamento, Sessao.Usuario.NomeDepartamento, Sessao.Usuario.Id.Value);
            // A missing homeInicial query value is treated as false.
            model.HomeInicial = homeInicial.HasValue ? homeInicial.Value : false;
            model.Edicao = edicao;

            // The view is given by full path because it lives under Views/Mapas, not under a
            // folder named after this controller.
            return PartialView("~/Views/Mapas/Index.cshtml", model);
        }

        [HttpPost]
        public ActionResult ImportarKml(HttpPostedFileBase file, long projetoId)
        {
            try
            {
                // LerKml returning null is how an unreadable upload is detected. Nothing is sent
                // to the service in that case.
                IEnumerable<CoordenadaTerreno> coordenadas = MapaModel.LerKml(file.InputStream);

                if (coordenadas == null)
                {
                    return Json(new AjaxFailureResult<bool, string>(false, "Arquivo inválido"));
                }

                using (var client = new Client<IServicoProjeto>())
                {
                    // The coordinates are only saved after parsing succeeds. A failure inside the
                    // service arrives as a FaultException and is answered in the catch blocks
                    // below.
                    client.Proxy.SalvarCoordenadas(projetoId, coordenadas);

                    return Json(new AjaxSuccessResult<bool>(true));
                }
            }
            catch (FaultException<DomainFaultContract> ex)
            {
                // Domain faults return their list of messages, while any other exception returns
                // only its Message text, so the client receives two different payload shapes.
                return Json(new AjaxFailureResult<bool, IEnumerable<String>>(false, ex.Detail.Messages));
            }
            catch (Exception ex)
            {
                return Json(new AjaxFailureResult<bool, string>(false, ex.Message));
            }
        }

        public ActionResult ExportarKml(long projetoId)
        {
            using (var client = new Client<IServicoProjeto>())
            {
                // The terrain data must be read first, because its Id is the key used to fetch the
                // coordinates and its code and name build the file name.
                DadosTerrenoDto dadosTerreno = client.Proxy.ObterDadosTerreno(projetoId, Sessao.Usuario.Id.Value, Sessao.Usuario.Departamento);

                // Both service calls share one proxy inside the using block, and the file result
                // holds the stream that GerarKml returns.
                FileResult fileResult = new FileStreamResult(MapaModel.GerarKml(client.Proxy.ObterCoordenadasTerreno(dadosTerreno.Id), dadosTerreno), "application/vnd.google-earth.kml+xml");
                // For example, code P01 and name Centro give the download name P01_Centro.kml.
                fileResult.FileDownloadName = string.Format("{0}_{1}.kml", dadosTerreno.ProjetoCodigo, dadosTerreno.ProjetoNome);

                return fileResult;
            }
        }

        #endregion
    }
}
