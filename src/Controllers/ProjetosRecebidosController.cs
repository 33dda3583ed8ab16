/*
 * Handles the projects received by the session user's department. It renders the page and the
 * paginated list, shows a project's main contact, assigns a responsible user, and queues a
 * notification e-mail for that assignment. The list action first normalizes its filters so that
 * blank values reach IServicoProjeto as null. The assignment and the e-mail are separate POST
 * actions, so a client that wants both must call each one. Both POST actions return a JSON flag,
 * with domain faults reported separately from other failures.
 */
namespace Lansazo.AlphaBook.Controllers
{
    #region [ Using ]

    using Componentes;
    using Dominio.DTO;
    using Lansazo.AlphaBook.Models.ProjetosRecebidos;
    using Lansazo.AlphaBook.Servicos;
    using Resource.Services;
    using Resource.Services.FaultContracts;
    using Servicos.Contratos;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.ServiceModel;
    using System.Web;
    using System.Web.Mvc;

    #endregion

    public class ProjetosRecebidosController : BaseController
    {

        #region [ Métodos ]

        [HttpGet]
        public ActionResult ProjetosRecebidos()
        {
            var model = new ProjetosRecebidosModel(Sessao.Usuario.Departamento) { UsuarioAdministrador = Sessao.Usuario.Administrador };
            return PartialView("~/Views/ProjetosRecebidos/Index.cshtml", model);
        }

        [HttpGet]
        public ActionResult ListarProjetosRecebidos(int ordenacao, int tipo, int pagina, bool? cidadeAlvo = null, string[] estados = null, string cidade = null, string[] idStatus = null, string termoBusca = null, int? tamanhoPagina = null)
        {
            // estado and status hold the comma-joined forms of the estados and idStatus arrays,
            // and they stay null when no array is sent.
            string estado = null;
            string status = null;

            if (estados != null)
            {
                // For example, ["SP","RJ"] becomes "SP,RJ", while an empty array gives null
                // instead of an empty string.
                estado = !estados.IsNullOrEmptyCollection() ? string.Join(",", estados) : null;
            }

            // This second check also catches a joined value that is only blank, such as [" "]
            // giving " ". Any value the IsNullOrWhiteSpace check flags is sent as null.
            if (estado.IsNullOrWhiteSpace())
            {
                estado = null;
            }

            // Blank cidade and termoBusca values are also replaced by null, so the service
            // receives either a real filter value or null.
            if (cidade.IsNullOrWhiteSpace())
            {
                cidade = null;
            }

            if (termoBusca.IsNullOrWhiteSpace())
            {
                termoBusca = null;
            }

            if (idStatus != null)
            {
                // idStatus follows the same join-and-null rule as estados.
                status = !idStatus.IsNullOrEmptyCollection() ? string.Join(",", idStatus) : null;
            }

            if (status.IsNullOrWhiteSpace())
            {
                status = null;
            }

            using (var client = new Client<IServicoProjeto>())
            {
                // The user id and department always come from the session rather than from the
                // request, so the listing is scoped to the caller.
                IEnumerable<ProjetoDto> model = client.Proxy.ListarProjetosRecebidos(Sessao.Usuario.Id.Value, Sessao.Usuario.Departamento, ordenacao, tipo, pagina, cidadeAlvo,
                    estado, cidade, status, termoBusca, tamanhoPagina);

                return PartialView("~/Views/ProjetosRecebidos/ProjetoItens.cshtml", model);
            }
        }

        public ActionResult ObterContatoPrincipalProjeto(int projetoId)
        {
            using (var client = new Client<IServicoContato>())
            {
                var model = client.Proxy.ObterContatoPrincipalProjeto(projetoId);
                return PartialView("~/Views/ProjetosRecebidos/ContatoPrincipalProjeto.cshtml", model);
            }
        }

        [HttpPost]
        public ActionResult AtribuirProjetoAUsuario(long idProjeto, int idUsuario)
        {
            try
            {
                using (var clientProjeto = new Client<IServicoProjeto>())
                {
                    // The session user's id is passed as the third argument next to the new
                    // responsible user. Only this call is inside the try block.
                    clientProjeto.Proxy.AtualizarResponsavel(idProjeto, idUsuario, Sessao.Usuario.Id.Value);
                }
            }
            catch (FaultException<DomainFaultContract> ex)
            {
                // A domain fault returns the whole exception object as the failure payload. Any
                // other exception returns a success wrapper holding false.
                return Json(new AjaxFailureResult<bool, FaultException<DomainFaultContract>>(false, ex));
            }
            catch
            {
                return Json(new AjaxSuccessResult<bool>(false));
            }

            return Json(new AjaxSuccessResult<bool>(true));
        }

        [HttpPost]
        public ActionResult EnviarEmailAtribuicaoUsuarioResponsavel(long idProjeto, int idUsuario)
        {
            try
            {
                UsuarioDto usuario;
                ProjetoDto projeto;

                using (var clientProjeto = new Client<IServicoProjeto>())
                {
                    // The project, the target user and the e-mail template are each fetched
                    // through their own service client, in that order, before anything is sent.
                    projeto = clientProjeto.Proxy.ObterProjeto(idProjeto, Sessao.Usuario.Id.Value);
                }

                using (var clientUsuario = new Client<IServicoUsuario>())
                {
                    usuario = clientUsuario.Proxy.ObterUsuario(idUsuario);
                }

                using (var clientEmail = new Client<IServicoEmail>())
                {
                    EmailDto email = clientEmail.Proxy.ObterInformacoesEmail(TipoEmail.AtribuicaoUsuarioResponsavel, idProjeto, Sessao.Usuario.Id.Value);
                    // When the template is inactive no e-mail is stored, but the action still
                    // returns true.
                    if (email.Ativo)
                    {
                        // The template text is filled by position: {0} name, {1} code, {2} city,
                        // {3} UfId.
                        string htmlFormatado = string.Format(email.Descricao, projeto.Nome, projeto.Codigo, projeto.Cidade, projeto.UfId);
                        // The formatted e-mail is handed to SalvarEmail with the address of the
                        // user being assigned.
                        clientEmail.Proxy.SalvarEmail(usuario.Email, email.Assunto, htmlFormatado);
                    }
                }
            }
            catch (FaultException<DomainFaultContract> ex)
            {
                return Json(new AjaxFailureResult<bool, FaultException<DomainFaultContract>>(false, ex));
            }
            catch
            {
                return Json(new AjaxSuccessResult<bool>(false));
            }

            return Json(new AjaxSuccessResult<bool>(true));
        }

        #endregion
    }
}
