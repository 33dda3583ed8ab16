/*
 * Holds the view data for a document detail page: the file, its taxonomy and classification, the
 * taxonomies and classifications to choose from, an error message and an administrator flag. It
 * has no constructor or logic, so every property starts at its default until set.
 */
using System.Collections.Generic;
using Lansazo.AlphaBook.Dominio;
using Lansazo.AlphaBook.Dominio.DTO;

namespace Lansazo.AlphaBook.Models.Home
{
    public class DetalheDocumentoModel
    {
        public long ArquivoId { get; set; }
        public string TileProjeto { get; set; }
        public ArquivoInfoDto Arquivo { get; set; }
        public TaxonomiaDto Taxonomia { get; set; }
        public ClassificacaoTaxonomiaDto ClassificacaoTaxonomia { get; set; }
        public IEnumerable<Taxonomia> Taxonomias { get; set; }
        public IEnumerable<ClassificacaoTaxonomiaDto> Classificacoes { get; set; }
        public string MensagemErro { get; set; }
        public bool UsuarioAdministrador { get; set; }
    }
}
