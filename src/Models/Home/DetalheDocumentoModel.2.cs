using Lansazo.AlphaBook.Dominio;
using Lansazo.AlphaBook.Dominio.DTO;
using System.Collections.Generic;
using System.Web;

namespace Lansazo.AlphaBook.Models.Home
{
    public class DetalheDocumentoModel
    {
        public ArquivoDto Arquivo { get; set; }
        public long ArquivoId { get; set; }
        public IEnumerable<Taxonomia> Taxonomias { get; set; }
        public Taxonomia Taxonomia { get; set; }
        public IEnumerable<ClassificacaoTaxonomia> ClassificacaoTaxonomia { get; set; }
        public ClassificacaoTaxonomia Classificacoes { get; set; }
        public string MensagemErro { get; set; }
        public bool UsuarioAdministrador { get; set; }
    }
}
