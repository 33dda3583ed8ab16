/*
 * Runs searches through the general search service for the session user and renders the results as
 * partial views. Buscar renders the first result set, and ListarPosts pages through the posts that
 * a search matched, ten per page.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.Web;
using System.Web.Mvc;
using Lansazo.AlphaBook.Dominio;
using Lansazo.AlphaBook.Dominio.DTO;
using Lansazo.AlphaBook.Models.Home;
using Lansazo.AlphaBook.Servicos.Contratos;
using Resource.Services;
using Resource.Services.FaultContracts;
using Resource.Web.Extensions;

namespace Lansazo.AlphaBook.Controllers
{
    public class ResultadoBuscaController : BaseController
    {

        public ActionResult Buscar(string termoBusca)
        {
            using (var client = new Client<IServicoBuscaGeral>())
                return PartialView("Index", client.Proxy.Buscar(termoBusca, Sessao.Usuario.Id.Value, Sessao.Usuario.Departamento));
        }

        /// <summary>
        /// Page 1 renders the ResultadoPosts view, which holds the first batch; any other page
        /// renders only Posts, so later pages can be appended to it. The ids string goes to the
        /// service unchanged.
        /// </summary>
        public ActionResult ListarPosts(string ids, int pagina = 1)
        {
            using (var client = new Client<IServicoBuscaGeral>())
            {
                IEnumerable<PostagemModel> posts = PostagemModel.CriarModel(client.Proxy.ListarPosts(ids, pagina, Sessao.Usuario.Id.Value, 10), Sessao.Usuario.Id.Value, Sessao.Usuario.Administrador, true);

                if(pagina == 1)
                    return PartialView("~/Views/ResultadoBusca/ResultadoPosts.cshtml", posts);
                else
                    return PartialView("~/Views/ResultadoBusca/Posts.cshtml", posts);
            }
        }
    }
}
