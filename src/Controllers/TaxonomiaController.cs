/*
 * Provides the taxonomy endpoints. Two GET actions return classification lists and details as
 * JSON, and two POST actions create taxonomy folders and classifications through
 * IServicoTaxonomia. Each POST action validates its required fields before it opens a service
 * client. It answers with the first failing field formatted into a Comum resource message, so the
 * service is only called when all checks pass. Domain faults return their messages, and any other
 * exception returns a single generic error message.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.Mvc;
using Lansazo.AlphaBook.Models;
using Resource.Services;
using Lansazo.AlphaBook.Servicos.Contratos;
using Lansazo.AlphaBook.Dominio.Mensagens;
using Resource.Services.FaultContracts;
using System.ServiceModel;

namespace Lansazo.AlphaBook.Controllers
{
    public class TaxonomiaController : BaseController
    {
        #region [ Ações ]

        [HttpGet]
        public JsonResult ListarClassificacaoTaxonomia(long taxonomiaId)
        {
            using (var client = new Client<IServicoTaxonomia>())
            {
                var classificacoes = client.Proxy.ListarClassificacoesTaxonomia(taxonomiaId);
                // AllowGet is required because ASP.NET MVC refuses to return JSON to GET requests
                // by default.
                return Json(classificacoes, JsonRequestBehavior.AllowGet);
            }
        }

        [HttpGet]
        public JsonResult ObterDadosClassificacao(long classificacaoTaxonomiaId)
        {
            using (var client = new Client<IServicoTaxonomia>())
            {
                var dados = client.Proxy.ObterClassificacaoTaxonomia(classificacaoTaxonomiaId);
                return Json(dados, JsonRequestBehavior.AllowGet);
            }
        }

        [HttpPost]
        public ActionResult Salvar(TaxonomiaModel model)
        {
            // The checks run in order, and only the first failing field is reported.
            if (String.IsNullOrWhiteSpace(model.TaxonomiaNome))
            {
                return Json(new AjaxFailureResult<bool, string>(false, string.Format(Comum.DeveSerPreenchido, "Nome da Pasta")));
            }

            // Both a null and a zero parent id are treated as missing.
            if (model.TaxonomiaPaiId == null || model.TaxonomiaPaiId == 0)
            {
                return Json(new AjaxFailureResult<bool, string>(false, string.Format(Comum.DeveSerPreenchido, "Pasta Pai")));
            }

            try
            {
                using (var client = new Client<IServicoTaxonomia>())
                {
                    // The folder is created in the session user's department, and Template is
                    // passed on without validation.
                    client.Proxy.Incluir(model.TaxonomiaNome, model.TaxonomiaPaiId, Sessao.Usuario.Departamento, model.Template);
                    return Json(new AjaxSuccessResult<bool>(true));
                }
            }
            catch (FaultException<DomainFaultContract> ex)
            {
                return Json(new AjaxFailureResult<bool, IEnumerable<string>>(false, ex.Detail.Messages));
            }
            catch
            {
                return Json(new AjaxFailureResult<bool, List<string>>(false, new List<string>() { Comum.ErroInesperadoContateAdministrador }));
            }
        }


        [HttpPost]
        public ActionResult SalvarClassificacao(ClassificacaoModel model)
        {
            // A zero TaxonomiaId or PrivacidadeId counts as not selected. The three text fields
            // are then checked for blank values, in the order shown.
            if (model.TaxonomiaId == 0)
            {
                return Json(new AjaxFailureResult<bool, string>(false, string.Format(Comum.DeveSerPreenchida, "Taxonomia")));
            }

            if (model.PrivacidadeId == 0)
            {
                return Json(new AjaxFailureResult<bool, string>(false, string.Format(Comum.DeveSerPreenchida, "Confidencialidade")));
            }

            if (String.IsNullOrWhiteSpace(model.ParaQueServe))
            {
                return Json(new AjaxFailureResult<bool, string>(false, string.Format(Comum.DeveSerPreenchido, "Para que serve")));
            }

            if (String.IsNullOrWhiteSpace(model.PalavrasChave))
            {
                return Json(new AjaxFailureResult<bool, string>(false, string.Format(Comum.DeveSerPreenchido, "Palavras chave")));
            }

            if (String.IsNullOrWhiteSpace(model.NomeClassificacao))
            {
                return Json(new AjaxFailureResult<bool, string>(false, string.Format(Comum.DeveSerPreenchida, "Nome da classificação")));
            }

            try
            {
                using (Client<IServicoTaxonomia> clientT = new Client<IServicoTaxonomia>())
                {
                    // Milestone is passed on without any check, unlike the five fields above.
                    clientT.Proxy.IncluirClassificacao(model.TaxonomiaId, model.PrivacidadeId, model.ParaQueServe, model.PalavrasChave, model.NomeClassificacao, model.Milestone);
                    return Json(new AjaxSuccessResult<bool>(true));
                }
            }
            catch (FaultException<DomainFaultContract> ex)
            {
                return Json(new AjaxFailureResult<bool, IEnumerable<string>>(false, ex.Detail.Messages));
            }
            catch
            {
                return Json(new AjaxFailureResult<bool, List<string>>(false, new List<string>() { Comum.ErroInesperadoContateAdministrador }));
            }
        }

        #endregion
    }
}
