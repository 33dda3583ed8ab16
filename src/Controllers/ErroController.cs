/*
 * Serves error pages: each action sets the HTTP status code (500, 403 or 404) and then renders the
 * view named after that action.
 */
using System;
using System.Web;
using System.Web.Mvc;

namespace Lansazo.AlphaBook.Controllers
{
    public class ErroController : Controller
    {
        // GET: /Erro/

        public ActionResult Index()
        {
            Response.StatusCode = 500;
            return View();
        }

        public ActionResult AcessoNegado()
        {
            Response.StatusCode = 403;
            return View();
        }

        public ActionResult NaoEncontrada()
        {
            Response.StatusCode = 404;
            return View();
        }

    }
}
