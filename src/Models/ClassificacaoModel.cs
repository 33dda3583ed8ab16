/*
 * Carries one classification entry with no behavior: taxonomy and privacy ids, a name, keywords,
 * purpose text and a milestone flag.
 */
namespace Lansazo.AlphaBook.Models
{
    public class ClassificacaoModel
    {
        public long TaxonomiaId { get; set; }
        public long PrivacidadeId { get; set; }
        public string ParaQueServe { get; set; }
        public string PalavrasChave { get; set; }
        public string NomeClassificacao { get; set; }
        public bool Milestone { get; set; }
    }
}
