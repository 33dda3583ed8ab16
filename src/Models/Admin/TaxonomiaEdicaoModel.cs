/*
 * Plain data holders bound from taxonomy forms. One carries a taxonomy's name, optional parent,
 * template flag and selected department ids. The other carries a classification's taxonomy,
 * privacy, purpose, keywords, name and milestone flag.
 */
using System;
using Lansazo.AlphaBook.Dominio.DTO;
using Lansazo.AlphaBook.Servicos.Contratos;
using System.Web;
using System.Web.Script.Serialization;
using Lansazo.AlphaBook.Dominio;
using Resource.Services;

namespace Lansazo.AlphaBook.Models.Admin
{
    public class TaxonomiaEdicaoModel
    {
        public long[] departamentos { get; set; }
        public long? TaxonomiaPaiId { get; set; }
        public string TaxonomiaNome { get; set; }
        
        public Boolean Template { get; set; }
        
    }

    public class TaxonomiaClassificacaoModel
    {
        public long TaxonomiaId { get; set; }
        public long PrivacidadeId { get; set; }
        public string ParaQueServe { get; set; }
        public string PalavrasChave { get; set; }
        public string NomeClassificacao { get; set; }
        public Boolean Milestone { get; set; }
    }
}
