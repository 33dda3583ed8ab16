/*
 * Handles document screens and actions for the session user by calling remote taxonomy, document,
 * file and timeline services through short-lived clients, each disposed at the end of its using
 * block. The listing actions fetch documents for one tree level and render the shared Index
 * partial with the next level number. Projeto also carries a serialized breadcrumb trail that the
 * view sends back on each step. The detail and history views receive the user's administrator
 * flag. Update and delete actions return JSON with a Sucesso flag, turning domain faults into
 * their own messages and any other exception into one generic error message.
 */
using Lansazo.AlphaBook.Dominio;
using Lansazo.AlphaBook.Dominio.DTO;
using Lansazo.AlphaBook.Servicos.Contratos;
using Mensagens = Lansazo.AlphaBook.Dominio.Mensagens;
using Lansazo.AlphaBook.Models;
using Lansazo.AlphaBook.Models.Documentos;
using Lansazo.AlphaBook.Models.Home;
using Lansazo.AlphaBook.Util;
using Resource.Services;
using Resource.Services.FaultContracts;
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.Web.Mvc;

namespace Lansazo.AlphaBook.Controllers
{
    public class DocumentosController : BaseController
    {
        [HttpGet]
        [ValidateInput(false)]
        public ActionResult Detalhe(DetalheDocumentoModel model)
        {
            IEnumerable<Taxonomia> taxonomias;

            // Taxonomies for the user's department are fetched first, and that client is released
            // before the document service client is opened.
            using (var client = new Client<IServicoTaxonomia>())
            {
                taxonomias = client.Proxy.ListarTaxonomias(Sessao.Usuario.Departamento, false);
            }

            using (var client = new Client<IServicoDocumento>())
            {
                // The detail DTO supplies the file, its classification and the available
                // classifications; the model keeps the incoming ArquivoId and gets the taxonomy
                // list from the earlier call.
                var detalheDocumentoDto = client.Proxy.ObterDetalheDocumento(model.ArquivoId, false);
                model.Arquivo = detalheDocumentoDto.Arquivo;
                model.ClassificacaoTaxonomia = detalheDocumentoDto.ClassificacaoTaxonomia;
                model.Taxonomias = taxonomias;
                model.Taxonomia = detalheDocumentoDto.Taxonomia;
                model.Classificacoes = detalheDocumentoDto.Classificacoes;
                model.UsuarioAdministrador = Sessao.Usuario.Administrador;
                return PartialView(model);
            }
        }

        [HttpGet]
        public ActionResult ListarHistoricoArquivo(long arquivoId, int? ordenacao, int? tipo, int pagina)
        {
            using (var client = new Client<IServicoDocumento>())
            {
                var itens = client.Proxy.ListarHistoricoArquivo(arquivoId, ordenacao, tipo, pagina);

                // Select is deferred, so each history item gets the administrator flag when the
                // view enumerates the sequence, not at this line.
                return PartialView("~/Views/Documentos/HistoricoItens.cshtml", itens.Select(h => { h.UsuarioAdministrador = Sessao.Usuario.Administrador; return h; }));
            }
        }

        [HttpGet]
        [ValidateInput(false)]
        public ActionResult Index(FiltroDocumentoModel filtro)
        {
            // A missing level defaults to 1, and the model then gets nivel + 1 so the view can
            // request the next level down; for example, a request with no Nivel lists level 1 and
            // renders with Nivel = 2.
            int nivel = filtro.Nivel.HasValue ? filtro.Nivel.Value : 1;

            using (var client = new Client<IServicoDocumento>())
            {
                // ToList below materializes the result while the proxy is still inside its using
                // block.
                var documentos = client.Proxy.ListarDocumentosProjeto(nivel, filtro.ProjetoId, (long)Sessao.Usuario.Id, Sessao.Usuario.Departamento, filtro.DepartamentoId, filtro.TaxonomiaId, filtro.Termo, filtro.IdsDocumentos);

                // BuscaTermo is true only when the filter has a non-blank search term, and a null
                // ProjetoId becomes 0.
                ResultadoBuscaDocumentoModel model = new ResultadoBuscaDocumentoModel
                {
                    Nivel = nivel + 1,
                    Documentos = documentos.ToList(),
                    TileProjeto = filtro.TileProjeto,
                    BuscaTermo = !string.IsNullOrWhiteSpace(filtro.Termo),
                    UsuarioAdministrador = Sessao.Usuario.Administrador,
                    ProjetoId = filtro.ProjetoId.GetValueOrDefault()
                };

                return PartialView("Index", model);
            }
        }

        [HttpGet]
        [ValidateInput(false)]
        public ActionResult Projeto(FiltroDocumentoModel filtro)
        {
            int nivel = filtro.Nivel.HasValue ? filtro.Nivel.Value : 1;

            // The breadcrumb trail travels in the request as a serialized string and is rebuilt
            // only when that string is present.
            ControleSessaoNavegacao controle = null;
            if (!string.IsNullOrEmpty(filtro.ControleSessao))
            {
                controle = NavegacaoRepositorio.DeSerializarNavegacao(filtro.ControleSessao);
            }

            // A trail that could not be restored, or that belongs to another department id, is
            // dropped and started fresh; for example, a trail with IdSessao 3 and a request for
            // DepartamentoId 5 yields an empty trail for 5.
            if (controle == null || controle.IdSessao != filtro.DepartamentoId)
            {
                controle = new ControleSessaoNavegacao { Navegacao = new List<NavegacaoDocumentoModel>(), IdSessao = filtro.DepartamentoId };
            }

            // Before the new step is added, the current last step stores the Hash sent with this
            // request.
            if (controle.Navegacao.Count > 0)
            {
                controle.Navegacao.Last().Hash = filtro.Hash;
            }

            using (var client = new Client<IServicoDocumento>())
            {
                var documentos = client.Proxy.ListarDocumentosProjeto(nivel, filtro.ProjetoId, (long)Sessao.Usuario.Id, Sessao.Usuario.Departamento, filtro.DepartamentoId, filtro.TaxonomiaId, filtro.Termo, filtro.IdsDocumentos);

                var navegacaoModel = new NavegacaoDocumentoModel
                {
                    Nivel = nivel,
                    Nome = filtro.Nome,
                    TaxonomiaId = filtro.TaxonomiaId,
                    DepartamentoId = filtro.DepartamentoId
                };

                // The new step is appended after the query, so the trail ends with the level being
                // shown.
                controle.Navegacao.Add(navegacaoModel);

                // HashInicial comes from this request when the trail has exactly one entry,
                // meaning it was just started; otherwise it is carried over from the filter, so
                // the first step's hash stays fixed across later steps. The updated trail is
                // serialized back for the view to resend.
                ResultadoBuscaDocumentoModel model = new ResultadoBuscaDocumentoModel
                {
                    Nivel = nivel + 1,
                    Documentos = documentos.ToList(),
                    Navegacao = controle.Navegacao,
                    ControleSessao = NavegacaoRepositorio.SerializarNavegacao(controle),
                    HashInicial = controle.Navegacao.Count == 1 ? filtro.Hash : filtro.HashInicial,
                    TileProjeto = filtro.TileProjeto,
                    UsuarioAdministrador = Sessao.Usuario.Administrador,
                    ProjetoId = filtro.ProjetoId.GetValueOrDefault()
                };

                return PartialView("Index", model);
            }
        }

        [HttpPost]
        public JsonResult AlterarDadosTaxonomia(DadosTaxonomiaModel model)
        {
            // Domain faults return their own messages, and any other failure is replaced by one
            // generic contact-the-administrator message, so no exception text reaches the JSON.
            try
            {
                using (var client = new Client<IServicoTaxonomia>())
                {
                    client.Proxy.AtualizarDadosTaxonomia(model.ArquivoId, model.ClassificacaoTaxonomiaId);
                }
                return Json(new { Sucesso = true });
            }
            catch (FaultException<DomainFaultContract> fex)
            {
                return Json(new { Sucesso = false, Messages = fex.Detail.Messages });
            }
            catch
            {
                List<string> erro = new List<string>() { Mensagens.Comum.ErroInesperadoContateAdministrador };
                return Json(new { Sucesso = false, Messages = erro });
            }
        }

        [HttpPost]
        public JsonResult ExcluirDocumento(ArquivoDto arquivo)
        {
            // Only administrators may delete; others get a single Message string rather than the
            // Messages list used by the error paths.
            if (!Sessao.Usuario.Administrador)
                return Json(new { Sucesso = false, Message = string.Format(Mensagens.Documentos.ApenasUsuariosAdministradoresPodemExcluir, "documentos") });

            try
            {
                using (var client = new Client<IServicoArquivo>())
                {
                    // The file is deleted first, and then the timeline post identified by
                    // PostagemId has its content replaced by a notice naming the file, today's
                    // date and the user's full name. If the timeline call throws after the
                    // deletion, the response reports failure even though the file has already been
                    // removed.
                    client.Proxy.ExcluirArquivo(arquivo);

                    using (var clientTimeLine = new Client<IServicoTimeline>())
                    {
                        var conteudo = string.Format(Mensagens.Documentos.DocumentoAnexoExcluido, arquivo.NomeOriginal, DateTime.Now.ToShortDateString(), Sessao.Usuario.Nome + " " + Sessao.Usuario.Sobrenome);
                        clientTimeLine.Proxy.AtualizarConteudoPostagem(arquivo.PostagemId, conteudo);
                    }
                }
                return Json(new { Sucesso = true });
            }
            catch (FaultException<DomainFaultContract> fex)
            {
                return Json(new { Sucesso = false, Messages = fex.Detail.Messages });
            }
            catch
            {
                List<string> erro = new List<string>() { Mensagens.Comum.ErroInesperadoContateAdministrador };
                return Json(new { Sucesso = false, Messages = erro });
            }
        }

        [HttpPost]
        public JsonResult ExcluirVersaoDocumento(ArquivoDto arquivo)
        {
            if (!Sessao.Usuario.Administrador)
                return Json(new { Sucesso = false, Message = string.Format(Mensagens.Documentos.ApenasUsuariosAdministradoresPodemExcluir, "versões de documento") });

            try
            {
                using (var client = new Client<IServicoArquivo>())
                {
                    // The newest version cannot be removed: if the requested history id equals the
                    // id the service reports as latest, the action returns before any deletion.
                    if (arquivo.IdHistoricoArquivo == client.Proxy.ObterUltimaVersaoArquivo(arquivo.IdArquivo))
                        return Json(new { Sucesso = false, Messages = string.Format(Mensagens.Documentos.NaoEhPossivelExcluirUltimaVersao) });

                    client.Proxy.ExcluirVersaoArquivo(arquivo);

                    using (var clientTimeLine = new Client<IServicoTimeline>())
                    {
                        var conteudo = string.Format(Mensagens.Documentos.DocumentoAnexoExcluido, arquivo.NomeOriginal, DateTime.Now.ToShortDateString(), Sessao.Usuario.Nome + " " + Sessao.Usuario.Sobrenome);
                        clientTimeLine.Proxy.AtualizarConteudoPostagem(arquivo.PostagemId, conteudo);
                    }

                    // On this path Automatico is always false.
                    return Json(new { Sucesso = true, Automatico = false });
                }
            }
            catch (FaultException<DomainFaultContract> fex)
            {
                return Json(new { Sucesso = false, Messages = fex.Detail.Messages });
            }
            catch
            {
                List<string> erro = new List<string>() { Mensagens.Comum.ErroInesperadoContateAdministrador };
                return Json(new { Sucesso = false, Messages = erro });
            }
        }
    }
}
