/*
 * Renders a partial view to a string so an action can place its HTML inside a JSON reply; the view
 * sees only the given model in fresh ViewData.
 */
using System.IO;
using System.Web.Mvc;

namespace Lansazo.AlphaBook.Controllers
{
    public static class ControllerExtensions
    {
        /// <summary>
        /// O HTML da view parcial com o modelo dado, para devolver dentro de um JSON.
        /// </summary>
        public static string RenderViewToString(this Controller controller, string caminhoView, object modelo)
        {
            var resultado = ViewEngines.Engines.FindPartialView(controller.ControllerContext, caminhoView);

            using (var escritor = new StringWriter())
            {
                // Passing the same writer to the context and to Render gathers all of the view's
                // output into the string returned below.
                var contexto = new ViewContext(controller.ControllerContext, resultado.View, new ViewDataDictionary(modelo), controller.TempData, escritor);
                resultado.View.Render(contexto, escritor);
                resultado.ViewEngine.ReleaseView(controller.ControllerContext, resultado.View);
                return escritor.ToString();
            }
        }
    }
}
