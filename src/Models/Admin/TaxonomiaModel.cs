/*
 * Builds the taxonomy edit models. CriarModel loads the departments and the template flag.
 * CriarModelEdicao also lists taxonomies and, when an id is given, loads that taxonomy, the
 * privacy options and its departments as JSON. ToJson wraps JavaScriptSerializer with optional
 * limits.
 */
using System.Collections.Generic;
using System.Linq;
using System.Web.Script.Serialization;
using Lansazo.AlphaBook.Dominio;
using Lansazo.AlphaBook.Dominio.DTO;
using Lansazo.AlphaBook.Servicos.Contratos;
using Resource.Services;

namespace Lansazo.AlphaBook.Models.Admin
{
    public class TaxonomiaModel
    {
        public TaxonomiaDto TaxonomiaEdicao { get; set; }
        public IEnumerable<Taxonomia> Taxonomias { get; set; }
        public IEnumerable<Privacidade> Privacidades { get; set; }
        public IEnumerable<Departamento> Departamentos { get; set; }

        /// <summary>
        /// JSON text of the departments linked to the taxonomy being edited. It is set only when
        /// editing an existing taxonomy and stays null otherwise.
        /// </summary>
        public string ItensDepartamento { get; set; }
        
        public bool template {get; set;}

        public TaxonomiaModel CriarModel(bool? template)
        {
            var model = new TaxonomiaModel();

            using (var client = new Client<IServicoDepartamento>())
            {
                model.Departamentos = client.Proxy.ListarDepartamentos("");
            }

            // A null template argument becomes false.
            model.template = template.GetValueOrDefault();

            return model;
        }

    public TaxonomiaModel CriarModelEdicao(long? taxonomiaId, bool template = false)
    {
        var model = new TaxonomiaModel();

        using (var client = new Client<IServicoDepartamento>())
        {
            model.Departamentos = client.Proxy.ListarDepartamentos("");
        }

        using (var client = new Client<IServicoTaxonomia>())
        {
            // Loaded for both new and existing taxonomies, with the same template flag passed to
            // the service.
            model.Taxonomias =
                client.Proxy.ListarTaxonomias(classificacaoId: null, template: template);
        }

        if (taxonomiaId.HasValue)
        {
            using (var client = new Client<IServicoDocumento>())
            {
                // Asks for page 1 at 20 per page, filtered by id and template flag, and takes the
                // first item. First throws if nothing comes back.
                model.TaxonomiaEdicao = client.Proxy.ListarTaxonomiaDocumentos(taxonomiaId: taxonomiaId, departamentoId: null, termo: null,
                    ordenacao: null, tipo: null, pagina: 1, tamanhoPagina: 20, template: template).First();
            }

            using (var client = new Client<IServicoTimeline>())
            {
                // Privacy options are loaded only in the existing-taxonomy branch, so they stay
                // null for a new one.
                model.Privacidades = client.Proxy.ListarPrivacidade();
            }

            using (var client = new Client<IServicoDepartamento>())
            {
                // Reads the Id from the DTO loaded above, so this call must come after
                // TaxonomiaEdicao is set.
                model.ItensDepartamento = client.Proxy.ListarDepartamentosTaxonomia(model.TaxonomiaEdicao.Id).ToJson();
            }
        }
        else
        {
            model.TaxonomiaEdicao = new TaxonomiaDto();
        }

        model.template = template;

        return model;
    }
    }
    public static class ToJsonExtension
    {
        public static string ToJson(this object objeto, int? limiteRecursao = null, int? tamanhoMaximoJson = null)
        {
            var serializer = new JavaScriptSerializer();
            // Each limit is applied only when supplied; otherwise the serializer keeps its
            // defaults. Serialize throws if the output exceeds MaxJsonLength.
            if (limiteRecursao.HasValue) serializer.RecursionLimit = (int)limiteRecursao;
            if (tamanhoMaximoJson.HasValue) serializer.MaxJsonLength = (int)tamanhoMaximoJson;
            return serializer.Serialize(objeto);
        }
    }
}
