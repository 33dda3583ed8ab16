/*
 * A classification inside one taxonomy, referenced by TaxonomiaId, with its privacy, purpose text,
 * keywords and a milestone flag.
 */
namespace Lansazo.AlphaBook.Dominio
{
    public class ClassificacaoTaxonomia
    {
        public long Id { get; set; }
        public string Nome { get; set; }
        public long TaxonomiaId { get; set; }
        public Privacidade Privacidade { get; set; }
        public string ParaQueServe { get; set; }
        public string PalavrasChave { get; set; }
        public bool Milestone { get; set; }
    }
}
