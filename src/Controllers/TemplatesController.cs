/*
 * Serves the partial views and JSON actions of the template area. Each action opens a service
 * client for one call and closes it, then builds a view model from the service results and from
 * Sessao.Usuario, which BaseController fills before any action runs. Index and Pesquisa ask the
 * document service for the templates at one level and tell the view the next level; Pesquisa also
 * carries a serialized breadcrumb trail back and forth through the request. The write actions
 * answer in JSON, turning a domain fault into its messages and any other exception into a generic
 * message.
 */
using Lansazo.AlphaBook.Dominio;
using Lansazo.AlphaBook.Dominio.DTO;
using Lansazo.AlphaBook.Dominio.Mensagens;
using Lansazo.AlphaBook.Models;
using Lansazo.AlphaBook.Models.Documentos;
using Lansazo.AlphaBook.Models.Home;
using Lansazo.AlphaBook.Models.Templates;
using Lansazo.AlphaBook.Servicos.Contratos;
using Lansazo.AlphaBook.Util;
using Resource.Services;
using Resource.Services.FaultContracts;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Mvc;

namespace Lansazo.AlphaBook.Controllers
{
    public class TemplatesController : BaseController
    {
        /// <summary>
        /// With request validation off for this action, markup in the bound query values is not
        /// rejected. The bound model is filled with the service data and then used as the partial
        /// view's model.
        /// </summary>
        [HttpGet]
        [ValidateInput(false)]
        public ActionResult Detalhe(DetalheDocumentoModel model)
        {
            IEnumerable<Taxonomia> taxonomias;
            // The taxonomy client is closed before the document client is opened, so this action
            // holds only one service client at a time.
            using (var proxyTaxonomia = new Client<IServicoTaxonomia>())
            {
                taxonomias = proxyTaxonomia.Proxy.ListarTaxonomias(Sessao.Usuario.Departamento, true);
            }
            using (var proxyDocumento = new Client<IServicoDocumento>())
            {
                DocumentoDetalheDto dto = proxyDocumento.Proxy.ObterDetalheDocumento(model.ArquivoId, true);
                model.Arquivo = dto.Arquivo;
                model.ClassificacaoTaxonomia = dto.ClassificacaoTaxonomia;
                model.Taxonomias = taxonomias;
                model.Taxonomia = dto.Taxonomia;
                model.Classificacoes = dto.Classificacoes;
                model.UsuarioAdministrador = Sessao.Usuario.Administrador;

                // The client is disposed when this return leaves the using block; the view reads
                // only the values already copied into the model.
                return PartialView(model);
            }
        }

        /// <summary>
        /// ordenacao and tipo may be null and are passed to the service as they are; pagina must be
        /// present for the action to bind.
        /// </summary>
        [HttpGet]
        public ActionResult ListarHistoricoArquivo(long arquivoId, int? ordenacao, int? tipo, int pagina)
        {
            IEnumerable<HistoricoArquivoDto> historicoArquivoDto = null;
            using (var proxyDocumento = new Client<IServicoDocumento>())
            {
                historicoArquivoDto = proxyDocumento.Proxy.ListarHistoricoArquivo(arquivoId, ordenacao, tipo, pagina);
            }
            // Select is lazy, so the department name and the administrator flag are set on each
            // history item when the view enumerates the sequence, not here.
            return PartialView("~/Views/Templates/HistoricoItens.cshtml", historicoArquivoDto.Select(h =>
                {
                    h.Departamento = Sessao.Usuario.NomeDepartamento;
                    h.UsuarioAdministrador = Sessao.Usuario.Administrador;
                    return h;
                }));
        }

        [HttpGet]
        [ValidateInput(false)]
        public ActionResult Index(FiltroDocumentoModel filtro)
        {
            // A missing level defaults to 1. With no Nivel, level 1 is fetched and the view
            // receives Nivel 2, the level its next request should ask for.
            int nivel = filtro.Nivel.HasValue ? filtro.Nivel.Value : 1;

            using (var proxy = new Client<IServicoDocumento>())
            {
                // Index always filters by the session user's department, whereas Pesquisa filters
                // by the department sent in the filter.
                IEnumerable<DocumentoDto> documento =
                    proxy.Proxy.ListarTemplates(
                        nivel,
                        (long)Sessao.Usuario.Id,
                        Sessao.Usuario.Departamento,
                        filtro.TaxonomiaId,
                        filtro.Termo,
                        filtro.IdsTemplates);
                
                ResultadoBuscaDocumentoModel viewModel = new ResultadoBuscaDocumentoModel()
                {
                    Nivel = nivel + 1,
                    Documentos = documento.ToList(),
                    TileProjeto = filtro.TileProjeto,
                    BuscaTermo = !string.IsNullOrWhiteSpace(filtro.Termo),
                    UsuarioAdministrador = Sessao.Usuario.Administrador
                };

                return PartialView("Index", viewModel);
            }
        }

        /// <summary>
        /// Rebuilds the breadcrumb trail from the serialized ControleSessao value, appends the
        /// current level, and sends the trail back serialized so the next request can continue it.
        /// </summary>
        [HttpGet]
        [ValidateInput(false)]
        public ActionResult Pesquisa(FiltroDocumentoModel filtro)
        {
            int nivel = filtro.Nivel.HasValue ? filtro.Nivel.Value : 1;

            ControleSessaoNavegacao controleSessao = null;
            if (!string.IsNullOrEmpty(filtro.ControleSessao))
            {
                controleSessao = NavegacaoRepositorio.DeSerializarNavegacao(filtro.ControleSessao);
            }

            // A fresh, empty trail keyed by filtro.DepartamentoId replaces a trail that was not
            // sent, one that decodes to null, or one recorded for another department, so changing
            // department restarts the breadcrumbs.
            if (controleSessao == null || controleSessao.IdSessao != filtro.DepartamentoId)
            {
                controleSessao = new ControleSessaoNavegacao() { Navegacao = new List<NavegacaoDocumentoModel>(), IdSessao = filtro.DepartamentoId };
            }

            // The current request's hash is written to the last existing step before the new step
            // is added, so each earlier step records the hash of the request made from it.
            if (controleSessao.Navegacao.Count > 0)
            {
                controleSessao.Navegacao.Last().Hash = filtro.Hash;
            }

            using (var proxy = new Client<IServicoDocumento>())
            {
                IEnumerable<DocumentoDto> documento =
                    proxy.Proxy.ListarTemplates(
                        nivel,
                        (long)Sessao.Usuario.Id,
                        filtro.DepartamentoId,
                        filtro.TaxonomiaId,
                        filtro.Termo,
                        filtro.IdsTemplates);
                
                NavegacaoDocumentoModel navegacao = new NavegacaoDocumentoModel()
                {
                    Nivel = nivel,
                    Nome = filtro.Nome,
                    TaxonomiaId = filtro.TaxonomiaId,
                    DepartamentoId = filtro.DepartamentoId
                };

                // The step is added only after ListarTemplates returns, so a failing call leaves
                // the trail unchanged, and it is added before serialization so the returned string
                // includes it.
                controleSessao.Navegacao.Add(navegacao);

                ResultadoBuscaDocumentoModel viewModel = new ResultadoBuscaDocumentoModel()
                {
                    Nivel = nivel + 1,
                    Documentos = documento.ToList(),
                    Navegacao = controleSessao.Navegacao,
                    ControleSessao = NavegacaoRepositorio.SerializarNavegacao(controleSessao),
                    HashInicial = controleSessao.Navegacao.Count == 1 ? filtro.Hash : filtro.HashInicial,
                    TileProjeto = filtro.TileProjeto,
                    UsuarioAdministrador = Sessao.Usuario.Administrador
                };

                return PartialView("Index", viewModel);
            }
        }

        /// <summary>
        /// Whatever happens, the caller gets JSON: SucessoOut on success, the fault's messages on a
        /// DomainFaultContract fault, and the generic message otherwise.
        /// </summary>
        [HttpPost]
        public JsonResult AlterarDadosTaxonomia(DadosTaxonomiaModel model)
        {
            try
            {
                using (var proxyTaxonomia = new Client<IServicoTaxonomia>())
                {
                    proxyTaxonomia.Proxy.AtualizarDadosTaxonomia(model.ArquivoId, model.ClassificacaoTaxonomiaId);
                }

                return base.Json(new SucessoOut<Boolean>(true));
            }
            catch (System.ServiceModel.FaultException<DomainFaultContract> ex)
            {
                return base.Json(new FalhaOut<Boolean, IEnumerable<String>>(false, ex.Detail.Messages));
            }
            catch
            {
                return Json(new FalhaOut<Boolean, List<String>>(false, new List<String>() { Comum.ErroInesperadoContateAdministrador }));
            }
        }

        [HttpPost]
        public JsonResult ExcluirTemplate(ArquivoDto arquivo)
        {
            // A non-administrator gets a FalhaOut whose detail is a single string formatted with
            // "templates", and no service is called. Fault responses below carry a list of
            // messages instead.
            if (!Sessao.Usuario.Administrador)
            {
                return Json(new FalhaOut<Boolean, String>(false,
                    String.Format(Documentos.ApenasUsuariosAdministradoresPodemExcluir, "templates")));
            }
            try
            {
                using (var proxyArquivoService = new Client<IServicoArquivo>())
                {
                    proxyArquivoService.Proxy.ExcluirArquivo(arquivo);
                }

                return base.Json(new SucessoOut<Boolean>(true));
            }
            catch (System.ServiceModel.FaultException<DomainFaultContract> ex)
            {
                return base.Json(new FalhaOut<Boolean, IEnumerable<String>>(false, ex.Detail.Messages));
            }
            catch
            {
                return Json(new FalhaOut<Boolean, List<String>>(false, new List<String>() { Comum.ErroInesperadoContateAdministrador }));
            }
        }

        [HttpPost]
        public JsonResult ExcluirVersaoTemplate(ArquivoDto arquivo)
        {
            // The same administrator check as ExcluirTemplate, with "versões de template" in the
            // message.
            if (!Sessao.Usuario.Administrador)
            {
                return Json(new FalhaOut<Boolean, String>(false,
                    String.Format(Documentos.ApenasUsuariosAdministradoresPodemExcluir, "versões de template")));
            }
            try
            {
                using (var proxyArquivoService = new Client<IServicoArquivo>())
                {
                    var ultimaVersao = proxyArquivoService.Proxy.ObterUltimaVersaoArquivo(arquivo.IdArquivo);
                    // The newest version can't be deleted. When the requested history id equals
                    // the id returned by ObterUltimaVersaoArquivo, the action returns
                    // NaoEhPossivelExcluirUltimaVersao and deletes nothing.
                    if(arquivo.IdHistoricoArquivo == ultimaVersao)
                    {
                        return Json(new FalhaOut<Boolean, String>(false,
                        String.Format(Documentos.NaoEhPossivelExcluirUltimaVersao)));
                    }

                    proxyArquivoService.Proxy.ExcluirVersaoArquivo(arquivo);                    
                    // On success, this action returns an anonymous object with success and
                    // multiplus rather than SucessoOut, so its callers read a different JSON shape
                    // from the other write actions.
                    return Json(new
                    {
                        success = true,
                        multiplus = false,
                    });
                }
            }
            catch (System.ServiceModel.FaultException<DomainFaultContract> ex)
            {
                return base.Json(new FalhaOut<Boolean, IEnumerable<String>>(false, ex.Detail.Messages));
            }
            catch
            {
                return Json(new FalhaOut<Boolean, List<String>>(false, new List<String>() { Comum.ErroInesperadoContateAdministrador }));
            }
        }

        [HttpGet]
        public ActionResult CarregarModalTemplate()
        {
            // The add-template modal offers only the taxonomies of the session user's department.
            IEnumerable<Taxonomia> taxonomia;
            using (var proxy = new Client<IServicoTaxonomia>())
            {
                taxonomia = proxy.Proxy.ListarTaxonomias(Sessao.Usuario.Departamento, true);
            }

            return PartialView("~/Views/Templates/Modal/AdicionarTemplate.cshtml", new TemplateModel()
            {
                Taxonomias = taxonomia
            });
        }

        [HttpGet]
        public ActionResult CarregarModalTaxonomia()
        {
            IEnumerable<Taxonomia> taxonomia;
            Departamento departamento;

            // Both calls use the session user's department id: one for the taxonomies, the other
            // for the department name shown in the modal.
            using (var proxy = new Client<IServicoTaxonomia>())
            {
                taxonomia = proxy.Proxy.ListarTaxonomias(Sessao.Usuario.Departamento, true);
            }

            using (var proxy = new Client<IServicoDepartamento>())
            {
                departamento = proxy.Proxy.Obter(Sessao.Usuario.Departamento);
            }

            return PartialView("~/Views/Templates/Modal/AdicionarTaxonomia.cshtml", new TemplateModel()
            {
                Taxonomias = taxonomia,
                NomeDepartamento = departamento.Nome
            });
        }

        [HttpGet]
        public ActionResult CarregarModalClassificacao(long taxonomiaId, String taxonomiaNome)
        {
            // The taxonomy id and name come from the query and are copied into the model
            // unchanged, next to the privacy options from the timeline service.
            IEnumerable<Privacidade> privacidade;
            using (var proxy = new Client<IServicoTimeline>())
            {
                privacidade = proxy.Proxy.ListarPrivacidade();
            }

            return PartialView("~/Views/Templates/Modal/AdicionarClassificacao.cshtml",
                new TemplateModel()
                {
                    NomeTaxonomia = taxonomiaNome,
                    TaxonomiaId = taxonomiaId,
                    Privacidades = privacidade
                });
        }
    }
}
