/*
 * Returns the departments that the department service lists for a name as a JSON array allowed
 * over GET, each encoded as an "Id|Nome" string, so department 7 named "Sales" becomes "7|Sales".
 */
using Lansazo.AlphaBook.Componentes.Sessao;
using Lansazo.AlphaBook.Models;
using Lansazo.AlphaBook.Servicos.Contratos;
using Lansazo.AlphaBook.Util;
using System.Linq;
using System.Web;
using System.Web.Mvc;

namespace Lansazo.AlphaBook.Controllers
{
    public class DepartamentoController : BaseController
    {
        public ActionResult ListarDepartamentos(string nome)
        {
            using (var proxy = new Resource.Services.Client<IServicoDepartamento>())
            {
                return Json(proxy.Proxy.ListarDepartamentos(nome)
                    .Select(x => string.Format("{0}|{1}", x.Id, x.Nome)), JsonRequestBehavior.AllowGet);
            }
        }
    }
}
