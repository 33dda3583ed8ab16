/*
 * Serves a single fixed partial view, with no model and no data lookup.
 */
using System.Web.Mvc;

namespace Lansazo.AlphaBook.Controllers
{
    public class DescartarAreaController : Controller
    {
        public ActionResult Index()
        {
            return PartialView("~/Views/DescartarArea/Index.cshtml");
        }
    }
}
