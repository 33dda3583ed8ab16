/*
 * Serves the market-intelligence screen: it shows when the parameters were last updated, lists
 * them page by page with state, city and target-city filters, and exports the filtered set as CSV.
 * It also runs a spreadsheet import in steps. An upload is first sent with SalvarPlanilha, which
 * returns a summary. The upload is then either committed with EfetivarImportacao or discarded with
 * CancelarUpload, each identifying it by its file id together with the session user's id. Every
 * service call goes through a client disposed at the end of its using block.
 */
using Lansazo.AlphaBook.Componentes.Conversao;
using Lansazo.AlphaBook.Dominio;
using Lansazo.AlphaBook.Dominio.DTO;
using Lansazo.AlphaBook.Dominio.DTO.InteligenciaMercado;
using Lansazo.AlphaBook.Models.InteligenciaMercado;
using Lansazo.AlphaBook.Servicos.Contratos;
using Resource.Services;
using Resource.Services.FaultContracts;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.ServiceModel;
using System.Web;
using System.Web.Mvc;

namespace Lansazo.AlphaBook.Controllers
{
    public class InteligenciaMercadoController : BaseController
    {
        public ActionResult Index()
        {
            // The last-update record may be null, in which case the date falls back to null and
            // the user name to an empty string.
            DadoAtualizacaoParametros dadoAtualizacao;
            using (var client = new Client<IServicoInteligenciaMercado>())
            {
                dadoAtualizacao = client.Proxy.ObterDadosUltimaAtualizacao();
            }
            // Editing is allowed only when the session user's department equals 1.
            var model = new InteligenciaMercadoModel()
            {
                PodeAlterar = Sessao.Usuario.Departamento == 1,
                DataUltimaAtualizacao = dadoAtualizacao?.DataAtualizacao,
                UsuarioUltimaAtualizacao = dadoAtualizacao != null ? dadoAtualizacao.NomeUsuario : string.Empty
            };

            return PartialView(model);
        }

        public ActionResult ListarParametros(
            int ordenacao, 
            int tipo,
            int pagina,
            string[] estados = null, 
            string[] cidades = null, 
            bool cidadeAlvo = false,
            string termoBuscaCidade = null,
            int? tamanhoPagina = null)
        {
            using (var client = new Client<IServicoInteligenciaMercado>())
            {
                // An empty search term is sent as null, and the state and city arrays are sent as
                // comma-joined strings.
                var termoBusca = string.IsNullOrEmpty(termoBuscaCidade) ? null : termoBuscaCidade;
                var parametros = client.Proxy.ListarParametros(ordenacao, tipo, pagina, estados.Join(","), cidades.Join(","), cidadeAlvo, termoBusca, tamanhoPagina);
                return PartialView("~/Views/InteligenciaMercado/ParametroItens.cshtml", parametros);
            }
        }

        public FileContentResult ExportarParaCSV(
            string[] estados = null,
            string[] cidades = null,
            bool cidadeAlvo = false,
            string termoBuscaCidade = null)
        {
            using (var client = new Client<IServicoInteligenciaMercado>())
            {
                var termoBusca = string.IsNullOrEmpty(termoBuscaCidade) ? null : termoBuscaCidade;
                // The export uses the overload without ordering and paging arguments, so it is not
                // limited to one page.
                var parametros = client.Proxy.ListarParametros(estados.Join(","), cidades.Join(","), cidadeAlvo, termoBusca);

                return File(parametros.ParaCSV(CabecalhoExportacao), contentType: "text/csv", fileDownloadName: "InteligenciaMercado.csv");
            }
        }

        /// <summary>
        /// Pairs the names given as keys with the column titles passed to ParaCSV as the CSV
        /// header.
        /// </summary>
        private static readonly Dictionary<string, string> CabecalhoExportacao = new Dictionary<string, string>()
        {
            { "NmUF", "UF" },
            { "nmCidade", "Cidade" },
            { "nmRegiao", "Região Metropolitana" },
            { "CidadeAlvoExportacao", "Cidade Alvo" },
            { "nuPopulacaoExportacao", "População" },
            { "nuTaxaCrescimento", "Taxa Crescimento Populacional" },
            { "nuDomiciliosTotalExportacao", "Total Domicílios" },
            { "nuDomiciliosClasseAExportacao", "Domicílios Classe A" },
            { "nuDomiciliosClasseBExportacao", "Domicílios Classe B" },
            { "nuDomiciliosClasseC1Exportacao", "Domicílios Classe C1" },
            { "nuDomiciliosClasseC2Exportacao", "Domicílios Classe C2" },
            { "nuDomiciliosClasseC3Exportacao", "Domicílios Classe C3" },
            { "nuDomiciliosClasseDEExportacao", "Domicílios Classe DE" },
            { "nuIndiceDesenvMunicipalExportacao", "Índice de Desenvolvimento Municipal" },
            { "nuIndiceViolenciaMunicipalExportacao", "Índice de Violência Municipal" }
        };

        [HttpPost]
        public ActionResult ValidarImportacao(HttpPostedFileBase file)
        {
            // The whole upload stream is read into bytes before the try block, so a failure while
            // reading is not turned into a JSON error.
            var cargaPlanilha = ImportacaoMercadoModel.CriarDominio(file.FileName, file.InputStream.ToBytes());

            try
            {
                using (var client = new Client<IServicoInteligenciaMercado>())
                {
                    // Id.Value requires the session user to have an id; the returned summary is
                    // converted into the model sent back for review.
                    var sumario = client.Proxy.SalvarPlanilha(Sessao.Usuario.Id.Value, cargaPlanilha);

                    return Json(new { Sucesso = true, model = ImportacaoMercadoModel.PreencherModel(sumario) });
                }
            }
            catch(FaultException<DomainFaultContract> fex)
            {
                return Json(new { Sucesso = false, Messages = fex.Detail.Messages });
            }
            catch (Exception ex)
            {
                // Unlike the other actions, unexpected errors here return the exception's own
                // message.
                return Json(new { Sucesso = false, Messages = ex.Message });
            }
        }

        [HttpGet]
        public ActionResult EfetivarImportacao(string idArquivo)
        {
            // A blank id is rejected before any service call is made.
            if (string.IsNullOrWhiteSpace(idArquivo))
            {
                return Json(new { Sucesso = false, Messages = "Id do arquivo inválido." }, JsonRequestBehavior.AllowGet);
            }

            var uploadSumarioDominio = ImportacaoMercadoModel.CriarDominio(idArquivo, Sessao.Usuario.Id);

            try
            {
                using (var client = new Client<IServicoInteligenciaMercado>())
                {
                    // The JSON Sucesso flag carries the service's boolean result rather than only
                    // whether the call completed; exceptions other than domain faults are not
                    // caught here and propagate.
                    bool ehPreenchimentoAutomatico = client.Proxy.EfetivarImportacao(uploadSumarioDominio);
                    return Json(new { Sucesso = ehPreenchimentoAutomatico }, JsonRequestBehavior.AllowGet);
                }
            }
            catch (FaultException<DomainFaultContract> fex)
            {
                return Json(new { Sucesso = false, Messages = fex.Detail.Messages }, JsonRequestBehavior.AllowGet);
            }
        }

        public ActionResult ExibirUploader()
        {
            return PartialView("~/Views/InteligenciaMercado/Modal/UploadArquivo.cshtml");
        } 
        
        /// <summary>
        /// Unlike EfetivarImportacao, this action does not check the id for blank before sending it
        /// to the service.
        /// </summary>
        public ActionResult CancelarUpload(string idArquivo)
        {
            var uploadSumarioDominio = ImportacaoMercadoModel.CriarDominio(idArquivo, Sessao.Usuario.Id);

            try
            {
                using (var client = new Client<IServicoInteligenciaMercado>())
                {
                    client.Proxy.CancelarUpload(uploadSumarioDominio);
                    return Json(new { Sucesso = true }, JsonRequestBehavior.AllowGet);
                }
            }
            catch (FaultException<DomainFaultContract> fex)
            {
                return Json(new { Sucesso = false, Messages = fex.Detail.Messages }, JsonRequestBehavior.AllowGet);
            }
        }

    }
}
