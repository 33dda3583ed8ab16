/*
 * Serves the timeline: post lists for the home page or a project, more posts on scroll, likes,
 * deletion, post details, attachments and likers. Each action opens a service client for one call,
 * passes the session user's id (and often department), and renders a partial view or returns JSON.
 */
using Lansazo.AlphaBook.Dominio;
using Lansazo.AlphaBook.Dominio.DTO;
using Lansazo.AlphaBook.Dominio.DTO.Projeto;
using Lansazo.AlphaBook.Models.Home;
using Lansazo.AlphaBook.Servicos.Contratos;
using Resource.Core;
using Resource.Services;
using Resource.Services.FaultContracts;
using Resource.Web.Extensions;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.Web;
using System.Web.Helpers;
using System.Web.Mvc;

namespace Lansazo.AlphaBook.Controllers
{
    public class TimelineController : BaseController
    {
        #region HomeTimeLine Controllers
        [HttpGet]
        public ActionResult Home(long? id, string termoBusca = null, long? projetoId = null, bool scroll = false)
        {
            using (var client = new Client<IServicoTimeline>())
            {
                // A project id selects the project timeline and its absence selects the home
                // timeline; both ask for four posts, and id and termoBusca reach the service as
                // given.
                var posts = projetoId != null
                                ? client.Proxy.ListarPostsTimelineProjeto(projetoId.Value, id, Sessao.Usuario.Id.Value, Sessao.Usuario.Departamento, termoBusca, Top: 4)
                                : client.Proxy.ListarPostsTimelineHome(Sessao.Usuario.Id.Value, Sessao.Usuario.Departamento, id, termoBusca, projetoId, Top: 4);

                // Materialising once keeps Any and CriarModel from enumerating the service result
                // twice.
                var postsArray = posts as PostagemDto[] ?? posts.ToArray();
                // An empty batch during scrolling returns null, which MVC turns into an empty
                // response, so the client can tell that no posts remain; without scroll, an empty
                // list still renders the view.
                if (!postsArray.Any() && scroll)
                    return null;

                return PartialView("~/Views/Home/Post.cshtml", PostagemModel.CriarModel(postsArray, Sessao.Usuario.Id.Value, Sessao.Usuario.Administrador, projetoId == null));
            }
        }

        [HttpGet]
        public ActionResult CarregarMaisPosts(int id, long? projetoId = null, string termoBusca = null)
        {

            bool homeInicial = projetoId == null;
            using (var client = new Client<IServicoTimeline>())
            {
                // homeInicial is false only when projetoId has a value, so projetoId.Value cannot
                // throw here. Select is deferred, so CriarModel runs for each post while the view
                // enumerates them, not inside this method.
                IEnumerable<PostagemModel> posts = homeInicial ?
                                                       client.Proxy.ListarPostsTimelineHome(Sessao.Usuario.Id.Value, Sessao.Usuario.Departamento, id, termoBusca, projetoId: projetoId, Top: 4).Select(s => { return PostagemModel.CriarModel(s, Sessao.Usuario.Id.Value, Sessao.Usuario.Administrador, homeInicial); }) :
                                                       client.Proxy.ListarPostsTimelineProjeto(projetoId.Value, id, Sessao.Usuario.Id.Value, Sessao.Usuario.Departamento, termoBusca, Top: 4).Select(s => { return PostagemModel.CriarModel(s, Sessao.Usuario.Id.Value, Sessao.Usuario.Administrador, homeInicial); });

                return PartialView("~/Views/Home/Post.cshtml", posts);
            }
        }


        [HttpPost]
        public ActionResult AvaliarPostagem(long postagemId, bool curtiu)
        {
            using (var client = new Client<IServicoTimeline>())
            {
                try
                {
                    // curtiu carries the current state: false adds a like and true removes it.
                    // Either way, the reply carries the new count and the service's updated Curtiu
                    // flag.
                    if (!curtiu)
                    {
                        var retorno = client.Proxy.CurtirPostagem(postagemId, Sessao.Usuario.Id.Value);
                        return Json(new { Sucesso = true, QtdCurtirs = retorno.QuantidadeCurtir, Curtiu = retorno.Curtiu });
                    }
                    else
                    {
                        var retorno = client.Proxy.RemoverCurtir(postagemId, Sessao.Usuario.Id.Value);
                        return Json(new { Sucesso = true, QtdCurtirs = retorno.QuantidadeCurtir, Curtiu = retorno.Curtiu });
                    }
                }
                catch (FaultException<DomainFaultContract> ex)
                {
                    // Only DomainFaultContract faults become Sucesso = false with the messages
                    // under Erro; any other exception propagates.
                    return Json(new { Sucesso = false, Erro = ex.Detail.Messages });
                }
            }
        }

        [HttpPost]
        public ActionResult ExcluirPostagem(long postagemId)
        {
            using (var client = new Client<IServicoTimeline>())
            {
                try
                {
                    client.Proxy.ExcluirPostagem(postagemId, Sessao.Usuario.Id.Value);
                    return Json(new { Sucesso = true });
                }
                catch (FaultException<DomainFaultContract> ex)
                {
                    // Here the messages appear under the property name Messages, not Erro as in
                    // AvaliarPostagem, so callers must read a different key.
                    return Json(new { Sucesso = false, ex.Detail.Messages });
                }
            }
        }

        /// <summary>
        /// Carries no verb attribute, so it answers any HTTP method; the sort, type and page
        /// numbers go to the document service as received.
        /// </summary>
        public ActionResult ListarAnexosPostagem(int ordenacao, int tipo, int pagina, long idPostagem)
        {
            using (var client = new Client<IServicoDocumento>())
            {
                var arquivos = client.Proxy.ListarAnexosPostagem(ordenacao, tipo, pagina, idPostagem, Sessao.Usuario.Id.Value, Sessao.Usuario.Departamento);
                return PartialView("~/Views/Shared/AnexosPostagem/ItemAnexoPost.cshtml", arquivos);
            }
        }

        [HttpGet]
        public ActionResult CarregarDetalhePost(long idPost, bool homeInicial)
        {
            using (var client = new Client<IServicoTimeline>())
            {
                var retorno = client.Proxy.ObterPost(idPost, Sessao.Usuario.Id.Value);
                var post = PostagemModel.CriarModel(retorno, Sessao.Usuario.Id.Value, Sessao.Usuario.Administrador, homeInicial);
                return PartialView("~/Views/Home/Modal/DetalhesPost.cshtml", post);
            }
        }

        [HttpGet]
        public ActionResult CarregarAnexosPost(long idPost, bool detalhado)
        {
            using (var client = new Client<IServicoTimeline>())
            {
                var retorno = client.Proxy.ObterPost(idPost, Sessao.Usuario.Id.Value);
                // Detalhado is set on the returned DTO before rendering, so the view receives the
                // caller's choice together with the post.
                retorno.Detalhado = detalhado;
                return PartialView("~/Views/Shared/AnexosPostagem/ExibirAnexoPost.cshtml", retorno);
            }
        }

        [HttpGet]
        public ActionResult ListarCurtidores(long postagemId)
        {
            using(var client = new Client<IServicoTimeline>())
            {
                // Unlike the other actions, this one passes no session user; the likers list
                // depends only on the post id.
                var usuarios = client.Proxy.ListarCurtidores(postagemId);
                return PartialView("~/Views/Home/Curtidores.cshtml", usuarios);
            }
        }
        #endregion
    }
}
