/*
 * Holds the view data for template management with no behavior: taxonomies, classifications,
 * privacy options, the department name and the chosen taxonomy's id and name.
 */
using System.Collections.Generic;
using Lansazo.AlphaBook.Dominio;
using Lansazo.AlphaBook.Dominio.DTO;

namespace Lansazo.AlphaBook.Models.Templates
{
    public class TemplateModel
    {
        public IEnumerable<Taxonomia> Taxonomias { get; set; }
        public IEnumerable<ClassificacaoTaxonomiaDto> Classificacoes { get; set; }
        public string NomeDepartamento { get; set; }
        public long TaxonomiaId { get; set; }
        public string NomeTaxonomia { get; set; }
        public IEnumerable<Privacidade> Privacidades { get; set; }

    }
}
