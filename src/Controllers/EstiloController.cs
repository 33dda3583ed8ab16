/*
 * Serves one GET action that renders the Index view found by the MVC naming convention, with no
 * model and no service call. The view must therefore supply all of its own content, and any data
 * it needs has to come from requests it makes itself.
 */
using System;
using System.Web;
using System.Web.Mvc;
using Resource.Services;
using Lansazo.AlphaBook.Servicos.Contratos;
using Lansazo.AlphaBook.Dominio;
using Resource.Services.FaultContracts;
using System.ServiceModel;
using Lansazo.AlphaBook.Dominio.Mensagens;
using Lansazo.AlphaBook.Dominio.DTO;
using Lansazo.AlphaBook.Models.Home;
using System.Drawing.Imaging;
using Lansazo.AlphaBook.Componentes.Permissao;
using Lansazo.AlphaBook.Componentes;

namespace Lansazo.AlphaBook.Controllers
{
    public class EstiloController : BaseController
    {

        #region [ Métodos ]

        [HttpGet]
        public ActionResult Index()
        {
            return View();
        }
        #endregion
    }
}
