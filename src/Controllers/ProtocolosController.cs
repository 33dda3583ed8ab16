/*
 * Manages a project's protocols. It lists them with a deletion flag for each item, loads the
 * create and edit forms, saves new and edited protocols, and deletes them, all through
 * IServicoProtocolo. The forms also draw on IServicoTimeline for the posts of a protocol and on
 * IServicoProjeto for whether the project may be changed. Deletion rights for each listed item are
 * worked out here by combining two permission checks with the session user's relation to the post
 * and project owners. The save actions turn domain faults into JSON message lists.
 */
using Lansazo.AlphaBook.Componentes;
using Lansazo.AlphaBook.Componentes.Permissao;
using Lansazo.AlphaBook.Dominio;
using Lansazo.AlphaBook.Dominio.DTO;
using Lansazo.AlphaBook.Dominio.DTO.Projeto;
using Lansazo.AlphaBook.Dominio.Mensagens;
using Lansazo.AlphaBook.Models.Home;
using Lansazo.AlphaBook.Servicos.Contratos;
using Resource.Services;
using Resource.Services.FaultContracts;
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.Web.Mvc;

namespace Lansazo.AlphaBook.Controllers
{
    public class ProtocolosController : BaseController
    {
        [HttpGet]
        public ActionResult Index(long? projetoId = null)
        {
            // The optional projetoId is not used when building this model.
            var model = new ProtocoloModel();

            return PartialView("~/Views/Protocolos/Index.cshtml", model);
        }

        [HttpGet]
        public ActionResult ListarProtocolosProjeto(int ordenacao, int tipo, int pagina, long? projetoId = null, string[] status = null, string termo = null, string idsProtocolos = null)
        {
            var model = new ProtocoloModel();

            using (var client = new Client<IServicoProtocolo>())
            {
                // The page size is fixed at 20, and the status array is comma-joined with the Join
                // extension before it is sent.
                model.Protocolos = client.Proxy.ListarProtocolosProjeto(ordenacao, tipo, pagina, Sessao.Usuario.Id.Value, Sessao.Usuario.Departamento, projetoId, status.Join(","), termo, idsProtocolos, 20);
            }

            // PodeExcluir is set on each top-level protocol and then on each of its direct Filhos.
            // Each call to TemPermissaoExclusaoProtocolo makes its own IServicoUsuario request, so
            // a page with many items makes many calls.
            model.Protocolos.ForEach(s => s.PodeExcluir = this.TemPermissaoExclusaoProtocolo(s.UsuarioDonoPostagemId, s.UsuarioDonoProjetoId));
            model.Protocolos.ForEach(f =>
            {
                f.Filhos.ForEach(e => e.PodeExcluir = this.TemPermissaoExclusaoProtocolo(e.UsuarioDonoPostagemId, e.UsuarioDonoProjetoId));
            });

            return PartialView("~/Views/Protocolos/ItensProtocolos.cshtml", model.Protocolos);
        }

        [HttpGet]
        public ActionResult Editar(long protocoloId, long projetoId)
        {
            ProtocoloModel model;
            ProtocoloDto protocolo;
            IEnumerable<PostagemDto> postagens;

            using (var client = new Client<IServicoProtocolo>())
            {
                // The protocol is fetched with the second argument set to false, and the posts are
                // read separately from the timeline service.
                protocolo = client.Proxy.ObterProtocolo(protocoloId, false);
            }

            using (var client = new Client<IServicoTimeline>())
            {
                postagens = client.Proxy.ListarPostsProtocolo(protocoloId, Sessao.Usuario.Id.Value);
            }

            // The model must be built before PermitidoAlteracao and Protocolos are assigned,
            // because both are set on the instance that CriarModel returns.
            model = ProtocoloModel.CriarModel(protocolo, postagens, Sessao.Usuario.Id.Value, Sessao.Usuario.Administrador, false);

            using (var client = new Client<IServicoProjeto>())
            {
                var dadosProjeto = client.Proxy.ObterDadosProjeto(projetoId, Sessao.Usuario.Id.Value);
                model.PermitidoAlteracao = dadosProjeto.PermitidoAlteracao;
            }

            using (var client = new Client<IServicoProtocolo>())
            {
                // The protocol being edited is removed from the list of parent options, so it
                // cannot be chosen as its own parent.
                model.Protocolos = client.Proxy.ListarProtocolosPai(Sessao.Usuario.Id.Value, Sessao.Usuario.Departamento, projetoId).Where(x => x.Id != protocoloId);
            }

            return PartialView("~/Views/Protocolos/Model/EditarProtocolo.cshtml", model);
        }

        [HttpPost]
        public ActionResult Editar(ProtocoloModel model)
        {
            try
            {
                using (var client = new Client<IServicoProtocolo>())
                {
                    // Only domain faults are caught here. Any other exception propagates out of
                    // the action.
                    client.Proxy.Editar(model.CriarDominioAlteracao(Sessao.Usuario.Id.Value, Sessao.Usuario.Departamento));

                    return Json(new AjaxSuccessResult<bool>(true));
                }
            }
            catch (FaultException<DomainFaultContract> ex)
            {
                return Json(new AjaxFailureResult<bool, IEnumerable<string>>(false, ex.Detail.Messages));
            }
        }

        [HttpGet]
        public ActionResult Incluir(long projetoId)
        {
            var model = new ProtocoloModel();
            model.Postagem = new PostagemModel();
            // The new post is owned by the session user, the save button is hidden and the
            // confidentiality field is shown. CarregarDadosCriacao then loads the project-specific
            // creation data.
            model.Postagem.UsuarioDonoPostagemId = Sessao.Usuario.Id.Value;
            model.Postagem.ExibirSalvar = false;
            model.Postagem.ExibirConfidencialidade = true;
            model.Postagem.CarregarDadosCriacao(projetoId, Sessao.Usuario.Id.Value, Sessao.Usuario.Departamento);

            using (var client = new Client<IServicoProtocolo>())
            {
                model.Protocolos = client.Proxy.ListarProtocolosPai(Sessao.Usuario.Id.Value, Sessao.Usuario.Departamento, projetoId);
            }

            return PartialView("~/Views/Protocolos/Model/AdicionarProtocolo.cshtml", model);
        }

        [HttpPost]
        public ActionResult Incluir(ProtocoloModel model)
        {
            try
            {
                using (var client = new Client<IServicoProtocolo>())
                {
                    // The id of the new protocol is returned to the client in the success result.
                    long protocoloId = client.Proxy.Incluir(model.CriarDominio(Sessao.Usuario.Id.Value, Sessao.Usuario.Departamento, Sessao.Usuario.Email));

                    return Json(new AjaxSuccessResult<bool, long>(true, protocoloId)); // 'true' ou 'false' determina se a requisição retornou erro ou não
                }
            }
            catch (FaultException<DomainFaultContract> ex)
            {
                return Json(new AjaxFailureResult<bool, IEnumerable<string>>(false, ex.Detail.Messages));
            }
        }

        public ActionResult CriarProtocolo(string projetoId, long? protocoloId)
        {
            var model = new ProtocoloModel();
            model.CarregarTaxonomiaPadraoProtocolos();
            model.Postagem = new PostagemModel();
            model.Postagem.ExibirSalvar = false;
            model.Postagem.ExibirConfidencialidade = protocoloId == null;
            // projetoId arrives as a string, and long.Parse throws a FormatException when it is
            // not numeric.
            model.Postagem.CarregarDadosCriacao(long.Parse(projetoId), Sessao.Usuario.Id.Value, Sessao.Usuario.Departamento);

            using (var client = new Client<IServicoProtocolo>())
            {
                model.Protocolos = client.Proxy.ListarProtocolosPai(Sessao.Usuario.Id.Value, Sessao.Usuario.Departamento, long.Parse(projetoId));
            }

            // When a protocoloId is given, the form is bound to that protocol, and the
            // confidentiality field was hidden above.
            if (protocoloId != null)
            {
                model.Postagem.ProtocoloId = protocoloId;
                model.Id = protocoloId.Value;
            }

            return PartialView("ProtocoloCompleto", model);
        }

        [HttpPost]
        public ActionResult ExcluirProtocolo(long protocoloId)
        {
            // The delete request carries only the protocol id and the session user, wrapped in a
            // Usuario.
            var protocolo = new Protocolo
            {
                Id = protocoloId,
                Usuario = new Usuario() { Id = Sessao.Usuario.Id }
            };

            try
            {
                using (var client = new Client<IServicoProtocolo>())
                {
                    client.Proxy.ExcluirProtocolo(protocolo);

                    // The success message is the ExcluidoComSucesso resource formatted with the
                    // name of Secao.Protocolo.
                    return Json(new LansazoJsonResult<bool, string>(true, string.Format(Comum.ExcluidoComSucesso, Secao.Protocolo.ToString())));
                }
            }
            catch (FaultException<DomainFaultContract> ex)
            {
                return Json(new AjaxFailureResult<bool, IEnumerable<string>>(false, ex.Detail.Messages));
            }
        }

        private bool TemPermissaoExclusaoProtocolo(int donoPost, int donoProjeto)
        {
            // Both permission checks use the same section and feature and differ only in the Acao:
            // any post, or the user's own post.
            var temPermissaoExcluirQualquerProtocolo = Permissao.UsuarioPossuiPermissao(this.ViewData, Secao.Protocolo, Lansazo.AlphaBook.Dominio.Funcionalidade.Protocolo, Acao.ExcluirQualquerPostagemNoProtocolo, null, null, null, null, null, null);

            var temPermissaoExcluirPropriaPostagem = Permissao.UsuarioPossuiPermissao(this.ViewData, Secao.Protocolo, Lansazo.AlphaBook.Dominio.Funcionalidade.Protocolo, Acao.ExcluirPropriaPostagemNoProtocolo, null, null, null, null, null, null);

            var donoEhSuperior = false;

            using (var client = new Client<IServicoUsuario>())
            {
                // UsuarioEhSuperior is always called with the post owner first and the session
                // user second, even when neither permission is granted.
                donoEhSuperior = client.Proxy.UsuarioEhSuperior(donoPost, Sessao.Usuario.Id.Value);
            }

            // Without either permission the answer is false. With either one, the answer is true
            // when the user may delete any post, owns the project, owns the post, or the superior
            // check holds. For example, a user who has only the own-post permission and owns the
            // project gets true for another user's post.
            if (temPermissaoExcluirQualquerProtocolo || temPermissaoExcluirPropriaPostagem)
            {
                return temPermissaoExcluirQualquerProtocolo || (Sessao.Usuario.Id == donoProjeto) || (donoEhSuperior) || (Sessao.Usuario.Id == donoPost) ? true : false;
            }
            else
            {
                return false;
            }
        }
    }
}
