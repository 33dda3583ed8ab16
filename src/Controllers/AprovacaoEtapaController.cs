/*
 * Serves the screen where the signed-in user reviews project stages awaiting approval. It renders
 * the shell view, lists the pending stages, shows one post in a modal, and accepts or rejects a
 * stage's completion. Each data action opens a service client for a single call, passes the
 * session user's id, and disposes the client when the using block ends. The two POST actions
 * answer with a JSON true or false, and attach the domain fault when the service raises one.
 */
using Lansazo.AlphaBook.Dominio.DTO.Projeto;
using Lansazo.AlphaBook.Dominio.Excessoes;
using Lansazo.AlphaBook.Models.Home;
using Lansazo.AlphaBook.Servicos.Contratos;
using System.Web.Mvc;
using Resource.Services;
using System.ServiceModel;
using Resource.Services.FaultContracts;
using System;
using Lansazo.AlphaBook.Dominio.DTO.AprovacaoEtapa;

namespace Lansazo.AlphaBook.Controllers
{
    public class AprovacaoEtapaController : BaseController
    {

        [HttpGet]
        public ActionResult AprovacaoEtapa()
        {
            return PartialView("~/Views/AprovacaoEtapa/Index.cshtml");
        }

        [HttpGet]
        public ActionResult ListarEtapasPendentesAprovacao()
        {
            using (var cliente = new Client<IServicoProjeto>())
            {
                // The list is scoped to the session user. If the session has no user id, .Value
                // throws, and with no try here the exception leaves the action.
                var listaEtapas = cliente.Proxy.ListarEtapasPendentesAprovacao(Sessao.Usuario.Id.Value);
                return PartialView("~/Views/AprovacaoEtapa/AprovacaoItens.cshtml", listaEtapas);
            }
        }

        [HttpGet]
        public ActionResult CarregarDetalhePost(long idPost)
        {
            using (var cliente = new Client<IServicoTimeline>())
            {
                PostagemDto postagemDto = cliente.Proxy.ObterPost(idPost, Sessao.Usuario.Id.Value);
                return PartialView("~/Views/AprovacaoEtapa/ModalPost.cshtml", PostagemModel.CriarModel(postagemDto, Sessao.Usuario.Id.Value, Sessao.Usuario.Administrador, true));
            }
        }

        [HttpPost]
        public ActionResult RejeitarConclusao(long idPost, long projetoId, string dataConclusao, long etapaId)
        {
            try
            {
                using (var cliente = new Client<IServicoProjeto>())
                {
                    // If converting dataConclusao or reading the session user id throws, the bare
                    // catch below turns it into a plain false.
                    cliente.Proxy.RejeitarConclusao(idPost, projetoId, dataConclusao.ToDateTime(false), Sessao.Usuario.Id.Value, etapaId);
                }

                return Json(new JsonRetorno<bool>(true));
            }
            catch (FaultException<DomainFaultContract> ex)
            {
                // A domain fault from the service comes back as false with the fault attached, so
                // the caller gets the reason.
                return Json(new JsonRetorno<bool, FaultException<DomainFaultContract>>(false, ex));
            }
            catch
            {
                return Json(new JsonRetorno<bool>(false));
            }
        }

        [HttpPost]
        public ActionResult ValidarConclusao(long idPost, long projetoId, string dataConclusao, long etapaId)
        {
            try
            {
                using (var cliente = new Client<IServicoProjeto>())
                {
                    // This does the same work as RejeitarConclusao with the same arguments and
                    // error handling. Only the service operation differs.
                    cliente.Proxy.ValidarConclusao(idPost, projetoId, dataConclusao.ToDateTime(false), Sessao.Usuario.Id.Value, etapaId);
                }

                return Json(new JsonRetorno<bool>(true));
            }
            catch (FaultException<DomainFaultContract> ex)
            {
                return Json(new JsonRetorno<bool, FaultException<DomainFaultContract>>(false, ex));
            }
            catch
            {
                return Json(new JsonRetorno<bool>(false));
            }
        }
    }
}
