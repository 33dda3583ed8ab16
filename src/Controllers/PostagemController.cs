/*
 * MVC endpoints for creating posts, changing their position, milestone flag and stage, and linking
 * posts to projects. Each action reads the logged-in user from Sessao, builds a model or domain
 * object and hands it to a timeline, project or user service through a disposable Client<T>. Post
 * forms come from PostSimples, CriarPost or PostEtapaLinhaTempo and are submitted to Postar, which
 * copies privacy from the protocol's first post when a protocol is given. Write actions answer
 * JSON with a success flag, and service domain faults are turned into their message lists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.Web.Mvc;
using Lansazo.AlphaBook.Dominio;
using Lansazo.AlphaBook.Dominio.DTO;
using Lansazo.AlphaBook.Dominio.DTO.Projeto;
using Lansazo.AlphaBook.Dominio.Mensagens;
using Lansazo.AlphaBook.Models;
using Lansazo.AlphaBook.Models.Home;
using Lansazo.AlphaBook.Servicos.Contratos;
using Resource.Services;
using Resource.Services.FaultContracts;
using Resource.Web;

namespace Lansazo.AlphaBook.Controllers
{
    public class PostagemController : BaseController
    {
        [HttpGet]
        public ActionResult PostSimples(long projetoId, long? protocoloId)
        {
            var model = new PostagemModel();
            model.CarregarDadosCriacao(projetoId, Sessao.Usuario.Id.Value, Sessao.Usuario.Departamento);

            // A zero or null protocolo counts as no protocol. With a real protocol the
            // confidentiality choice is hidden, because Postar takes the privacy from the
            // protocol's first post instead.
            if (protocoloId.HasValue && protocoloId.Value > 0)
            {
                model.ExibirSalvar = true;
                model.ExibirConfidencialidade = false;
                model.ProtocoloId = protocoloId.Value;
            }
            else
            {
                model.ExibirSalvar = true;
                model.ExibirConfidencialidade = true;
            }
            
            return PartialView("CriarPost", model);
        }

	    /// <summary>
	    /// Same as PostSimples, but it also carries the optional stage and stage status and renders
	    /// the full form. projetoId arrives as a string, so a non-numeric value makes Int64.Parse
	    /// throw before any model data is loaded.
	    /// </summary>
	    public ActionResult CriarPost(string projetoId, long? protocoloId, long? etapaId = null, long? statusEtapaId = null)
        {
            var model = new PostagemModel();
            model.EtapaId = etapaId;
            model.StatusEtapaId = statusEtapaId;
            model.CarregarDadosCriacao(Int64.Parse(projetoId), Sessao.Usuario.Id.Value, Sessao.Usuario.Departamento);

            if (protocoloId.HasValue && protocoloId.Value > 0)
            {
                model.ExibirSalvar = true;
                model.ExibirConfidencialidade = false;
                model.ProtocoloId = protocoloId.Value;
            }
            else
            {
                model.ExibirSalvar = true;
                model.ExibirConfidencialidade = true;
            }

            return PartialView("PostCompleto", model);
        }

        [HttpPost]
        public ActionResult Postar(PostagemModel model)
        {
	        // The domain object is built before any service call. Exceptions raised here fall
	        // outside the try below and are not turned into JSON.
	        Postagem postagem = model.CriarDominio(Sessao.Usuario.Id.Value, Sessao.Usuario.Email);

            // For a post inside a protocol, whatever privacy the form sent is replaced by the
            // privacy of the protocol's first post. The department or specific users are copied
            // only when that privacy type needs them.
            if (model.ProtocoloId.HasValue)
            {
                using (var client = new Client<IServicoTimeline>())
                {
                    PostagemDto postDto = client.Proxy.ObterPrimeiroPostProtocolo(model.ProtocoloId.Value, Sessao.Usuario.Id.Value);

                    postagem.Privacidade = new Privacidade { Id = postDto.PrivacidadeId };

                    if (postDto.PrivacidadeId == Privacidade.Departamento)
                        postagem.DepartamentoPrivacidade =
                            new Departamento { Id = postDto.DepartamentoPrivacidadeId };

                    if (postDto.PrivacidadeId == Privacidade.UsuariosEspecificos)
                        postagem.UsuariosEspecificos =
                            postDto.UsuariosEspecificosIds.Select(u => new Usuario { Id = u });
                }
            }
            

            try
            {
                using (var client = new Client<IServicoTimeline>())
                {
                    var idPostagem = client.Proxy.Postar(postagem);

                    return Json(new { success = true, idPostagem });
                }
            }
            catch (FaultException<DomainFaultContract> ex)
            {
                // Domain faults return their own message list. Any other exception returns a
                // single generic message, so the client always gets an error list.
                return Json(new { success = false, error = ex.Detail.Messages });
            }
            catch (Exception)
            {
                return Json(new {success = false, error = new List<string>() {Comum.ErroInesperadoContateAdministrador}});
            }
        }

        /// <summary>
        /// Each filter array is joined with commas before the call, e.g. estados {"SP","RJ"}
        /// becomes "SP,RJ". A null, empty or blank result is sent as null, so the service sees no
        /// filter rather than an empty string.
        /// </summary>
        public ActionResult ListarProjetosDisponiveis(int ordenacao, int tipo, int pagina, long postId, long? cidade, string[] estados = null, string[] status = null, string nome = null, string[] associados = null)
        {
            string estadosConcat = null;
            if (estados != null)
                estadosConcat = estados.IsNullOrEmptyCollection() ? null : string.Join(",", estados);

            if (estadosConcat.IsNullOrWhiteSpace())
                estadosConcat = null;

            string statusConcat = null;
            if (status != null)
                statusConcat = status.IsNullOrEmptyCollection() ? null : string.Join(",", status);

            if (statusConcat.IsNullOrWhiteSpace())
                statusConcat = null;

            string associadosConcat = null;
            if (associados != null)
                associadosConcat = associados.IsNullOrEmptyCollection() ? null : string.Join(",", associados);

            if (associadosConcat.IsNullOrWhiteSpace())
                associadosConcat = null;


            using (var client = new Client<IServicoProjeto>())
            {
                var projetos = client.Proxy.ListarProjetosDisponiveis(Sessao.Usuario.Id.Value, ordenacao, tipo, pagina, postId, cidade, estadosConcat, statusConcat, nome, associadosConcat);

                return PartialView("~/Views/Shared/ProjetoDisponivelItens.cshtml", projetos);
            }
        }

        [HttpGet]
        public ActionResult CarregarProjetosAssociados(long idPost, bool detalhado, bool homeInicial)
        {
            PostagemModel model;
            IEnumerable<ProjetoDto> projetosAssociados;

            using (var client = new Client<IServicoTimeline>())
            {
                int usuarioId = Sessao.Usuario.Id.Value;

                PostagemDto postDto = client.Proxy.ObterPost(idPost, usuarioId);

                projetosAssociados = client.Proxy.ListarProjetosAssociados(idPost, usuarioId);

                // The model is built from the post and then pointed at the associated project
                // marked Principal. Creation data is then loaded for that project id.
                model = PostagemModel.CriarModel(postDto, Sessao.Usuario.Id.Value, Sessao.Usuario.Administrador, homeInicial);
                model.Associados = projetosAssociados;
                model.ProjetoId = projetosAssociados.FirstOrDefault(p => p.Principal).Id;

                model.CarregarDadosCriacao(model.ProjetoId, Sessao.Usuario.Id.Value,  Sessao.Usuario.Departamento);
            }
            
            // This makes one service call per associated project to get the users allowed to
            // unlink it from this post. PodeDesassociar is true only when the current user's id is
            // among them.
            using (var client = new Client<IServicoProjeto>())
            {
                foreach (var projeto in projetosAssociados.ToList())
                {
                    var listaIdsResponsaveisPost = new List<int>();
                    listaIdsResponsaveisPost.AddRange(client.Proxy.ObterIdsResponsaveisDesassociarProjetoPost(projeto.Id, idPost, Sessao.Usuario.Id.Value));
                    projeto.PodeDesassociar = listaIdsResponsaveisPost.Contains(Sessao.Usuario.Id.Value);
                }
            }

            // Tells the shared view that it is being shown in a modal.
            ViewBag.Modal = true;

            return PartialView("~/Views/Shared/AssociacaoProjetos.cshtml", model);
        }

        [HttpPost]
        public ActionResult AssociarProjetosPost(long idPost, string[] projetosAssociar, string[] projetosDesassociar)
        {
            // Select is deferred, so the ids are parsed only when the sequences are enumerated
            // during the service calls inside the try. A bad id is then reported through the
            // generic catch. An empty array is not null and still passes the check below.
            var arrayProjetosAssociar = projetosAssociar != null ? projetosAssociar.Select(p => Int64.Parse(p)) : null;
            var arrayProjetosDesassociar = projetosDesassociar != null ? projetosDesassociar.Select(p => Int64.Parse(p)) : null;

            if (arrayProjetosAssociar == null && arrayProjetosDesassociar == null)
                return Json(new {success = false, error = Post.NenhumProjetoSelecionado });

            try
            {
                using (var client = new Client<IServicoTimeline>())
                {
                    // Association runs before disassociation, on the same client. If association
                    // fails, the disassociation is never attempted.
                    if (arrayProjetosAssociar != null)
                        client.Proxy.AssociarProjetosPost(idPost, arrayProjetosAssociar, Sessao.Usuario.Id.Value);

                    if (arrayProjetosDesassociar != null)
                        client.Proxy.DesassociarProjetosPost(idPost, arrayProjetosDesassociar);
                }
            }
            catch (FaultException<DomainFaultContract> ex)
            {
                return Json(new { success = false, error = ex.Detail.Messages });
            }
            catch(Exception ex)
            {
                // Unlike Postar, unexpected errors here return the exception's own message as a
                // single string.
                return Json(new { success = false, error = ex.Message});
            }

            return Json(new { success = true });
        }

        [HttpPost]
        public ActionResult AtualizarPosicao(string latitude, string longitude, long idPostagem)
        {
            try
            {
                // Dots become commas before parsing, so "-23.55" is parsed as "-23,55". The result
                // therefore follows the current culture's decimal separator. Only domain faults
                // are caught, so a parse error escapes as an exception.
                decimal lat = decimal.Parse(latitude.Replace('.', ','));
                decimal lon = decimal.Parse(longitude.Replace('.', ','));

                // Only the id and coordinates are set. The service receives a partial Postagem
                // that identifies the post and carries the new position.
                var postagem = new Postagem
                                   {
                                       Id = idPostagem,
                                       Longitude = lon,
                                       Latitude = lat
                                   };

                using (var client = new Client<IServicoTimeline>())
                {
                    client.Proxy.AtualizarPostagem(postagem);

                    return Json(new { success = true });
                }
            }
            catch (FaultException<DomainFaultContract> fex)
            {
                return Json(new { success = false, error = fex.Detail.Messages });
            }
        }

        [HttpPost]
        public ActionResult AtualizarMarco(bool marco, long idPostagem)
        {
            try
            {
                // Only the id and the milestone flag are filled in for the service's milestone
                // update.
                var postagem = new Postagem
                {
                    Id = idPostagem,
                    Marco = marco
                };

                using (var client = new Client<IServicoTimeline>())
                {
                    client.Proxy.AtualizarMarcoPostagem(postagem);

                    return Json(new { success = true });
                }
            }
            catch (FaultException<DomainFaultContract> fex)
            {
                return Json(new { success = false, error = fex.Detail.Messages });
            }
        }

        [HttpGet]
        public JsonResult ListarUsuariosEspecificos(string tag)
        {
            using (var client = new Client<IServicoUsuario>())
            {

                // Name matches are returned as key/value pairs for a tag picker, e.g. {key: 7,
                // value: "Nome Sobrenome"}. The current user is left out so they cannot pick
                // themselves. AllowGet is needed because MVC refuses JSON to GET requests by
                // default.
                var usuarios = client.Proxy.ListarPorNome(tag, null).Where(u => u.Id != Sessao.Usuario.Id.Value);

                return Json(usuarios.Select(x=> new {key=x.Id, value= string.Format("{0} {1}", x.Nome, x.Sobrenome) })
                    , JsonRequestBehavior.AllowGet);
            }
        }

        [HttpGet]
        public ActionResult PostEtapaLinhaTempo(long projetoId, long etapaId, long statusEtapaId)
        {
            // Creation form for a stage on the timeline. Confidentiality is always shown here,
            // since no protocol is involved.
            var model = new PostagemModel { EtapaId = etapaId, StatusEtapaId = statusEtapaId};
            model.CarregarDadosCriacao(projetoId, Sessao.Usuario.Id.Value, Sessao.Usuario.Departamento);

            model.ExibirSalvar = true;
            model.ExibirConfidencialidade = true;
            
            return PartialView("~/Views/LinhaTempo/ModalCriarPost.cshtml", model);
        }

        [HttpGet]
        public ActionResult AlterarEtapaPost(long postagemId)
        {
            // The model is built from the post id and the whole session user, not just the user's
            // id.
            var postModel = EtapaPostModel.CriarModel(postagemId, Sessao.Usuario);

            return PartialView("~/Views/Postagem/AlterarEtapaPost.cshtml", postModel);
        }

        [HttpPost]
        public ActionResult SalvarEtapaPost(EtapaPostModel model)
        {
            // The domain object is built from the user's id and department. As in Postar, this
            // happens outside the try, and only domain faults from the service become a JSON
            // error.
            Postagem postagem = model.CriarDominio(Sessao.Usuario.Id.Value, Sessao.Usuario.Departamento);
            
            try
            {
                using (var client = new Client<IServicoTimeline>())
                {
                    client.Proxy.AlterarEtapaPost(postagem);
                    
                    return Json(new { success = true });
                }
            }
            catch (FaultException<DomainFaultContract> ex)
            {
                return Json(new { success = false, error = ex.Detail.Messages });
            }
        }
    }
}
