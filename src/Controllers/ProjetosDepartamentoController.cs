/*
 * Lists the projects of the session user's department. One action renders the page shell, one
 * renders a page of items, and one renders the tooltip for a project's responsible user. The page
 * shell is built from the department and the administrator flag. The item list is fetched from
 * IServicoProjeto using the session user and department together with the filters from the query
 * string. Array filters are flattened into comma-separated strings before they are sent.
 */
namespace Lansazo.AlphaBook.Controllers
{
    #region [ Using ]

    using Componentes;
    using Dominio.DTO;
    using Lansazo.AlphaBook.Models.ProjetosRecebidos;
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

    public class ProjetosDepartamentoController : BaseController
    {

        #region [ Métodos ]

        [HttpGet]
        public ActionResult ProjetosDepartamento()
        {
            // UsuarioAdministrador is copied from the session so the view can decide what an
            // administrator may see.
            var model = new ProjetosRecebidosModel(Sessao.Usuario.Departamento) { UsuarioAdministrador = Sessao.Usuario.Administrador };
            return PartialView("~/Views/ProjetosDepartamento/Index.cshtml", model);
        }

        [HttpGet]
        public ActionResult ListarProjetosDepartamento(int ordenacao, int tipo, int pagina, bool? cidadeAlvo = null, string[] estados = null, string cidade = null, string[] idStatus = null, string nomeProjeto = null, string idsProjetos = null, int? tamanhoPagina = null)
        {
            using (var client = new Client<IServicoProjeto>())
            {
                // The status and estados arrays are joined with commas by the Join extension, so
                // ["SP","RJ"] is sent as "SP,RJ". The text filters nomeProjeto and idsProjetos are
                // passed on unchanged, and tamanhoPagina may stay null.
                IEnumerable<ProjetoDto> model = client.Proxy.ListarProjetosDepartamento(Sessao.Usuario.Id.Value, Sessao.Usuario.Departamento, ordenacao, tipo, pagina, cidadeAlvo, estados.Join(","), cidade, idStatus.Join(","), nomeProjeto, idsProjetos, tamanhoPagina);

                return PartialView("~/Views/ProjetosDepartamento/ProjetoDepartamentoItens.cshtml", model);
            }
        }

        [HttpGet]
        public ActionResult ObterResponsavelProjeto(int idUsuarioDono)
        {
            using (var client = new Client<IServicoUsuario>())
            {
                // The user is looked up only by the id the caller sends, and the tooltip partial
                // renders whatever the service returns.
                var model = client.Proxy.ObterUsuario(idUsuarioDono);
                return PartialView("~/Views/ProjetosDepartamento/ResponsavelToolTip.cshtml", model);
            }
        }

        #endregion
    }
}
