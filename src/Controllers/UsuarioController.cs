/*
 * Answers autocomplete and permission queries from the page with JSON drawn from the user service.
 * Name searches return either pipe-joined strings or id/label objects, the email search packs id
 * and address into one value, and UsuarioPossuiPermissao reports whether the session user may
 * perform an action.
 */
using System.Linq;
using System.Web;
using System.Web.Mvc;
using Lansazo.AlphaBook.Dominio;
using Lansazo.AlphaBook.Servicos.Contratos;
using Resource.Services;
using Resource.Web.Extensions;

namespace Lansazo.AlphaBook.Controllers
{

    public class UsuarioController : BaseController
    {
        #region Autocomplete

        [HttpGet]
        public ActionResult ListarPorNome(string termo, long? departamentoId = null)
        {
            using (var client = new Client<IServicoUsuario>())
            {
                // Each user becomes one string with the id and full name split by a pipe; id 42
                // with Nome First and Sobrenome Last gives 42|First Last.
                var result = client.Proxy.ListarPorNome(termo, departamentoId).Select(x => x.Id.ToString() + "|" + x.Nome + " " + x.Sobrenome);
                // MVC refuses to return JSON to a GET request unless JsonRequestBehavior.AllowGet
                // is given.
                return Json(result, JsonRequestBehavior.AllowGet);
            }
        }

        [HttpGet]
        public ActionResult ListarPorNomeAutocomplete(string tag)
        {
            using (var client = new Client<IServicoUsuario>())
                return Json(client.Proxy.ListarPorNome(tag, null).Select(x => new { id = x.Id, label = string.Format("{0} {1}", x.Nome, x.Sobrenome) }), JsonRequestBehavior.AllowGet);
        }

        [HttpGet]
        public ActionResult ListarPorNomeCargo(string termo)
        {
            using (var client = new Client<IServicoUsuario>())
            {
                var result = client.Proxy.ListarPorNomeCargo(Sessao.Usuario.Id.Value, termo).Select(x => x.Id.ToString() + "|" + x.Nome + " " + x.Sobrenome);
                return Json(result, JsonRequestBehavior.AllowGet);
            }
        }

        #endregion

        [HttpGet]
        public ActionResult UsuarioPossuiPermissao(Secao secao, Funcionalidade funcionalidade, Acao acao, long? idProjeto = null, int? idCompromisso = null, 
                                                   long? idProtocolo = null, long? idPost = null, long? idContato = null, long? idArquivo = null)
        {
            using (var client = new Client<IServicoUsuario>())
            {
                // The enum and optional id parameters bind from the query string; ids that are
                // absent reach the service as null.
                var retorno = client.Proxy.UsuarioPossuiPermissao(Sessao.Usuario.Id.Value, secao, funcionalidade, acao, idProjeto, idCompromisso, idProtocolo, idPost, idContato, idArquivo);
                return Json(new { Retorno = retorno }, JsonRequestBehavior.AllowGet);
            }
        }

        [HttpGet]
        public JsonResult ListarEmails(string tag)
        {
            using (var client = new Client<IServicoUsuario>())
            {
                var result = client.Proxy.ListarPorEmail(tag, Sessao.Usuario.Departamento);
                // id holds Id|Email, so a selection keeps both values; label shows the full name
                // followed by the address in square brackets.
                return Json(result.Select(x => new { id = string.Format("{0}|{1}", x.Id, x.Email), label = string.Format("{0} [{1}]", x.NomeCompleto, x.Email) }), JsonRequestBehavior.AllowGet);
            }
        }
    }
}
