namespace Lansazo.AlphaBook.Models.Home
{
    /// <summary>
    /// Responsável por informações referentes ao post da navegação da Taxonomia
    /// </summary>
    public class NavegacaoDocumentoModel
    {
        /// <summary>
        /// One breadcrumb entry in the taxonomy navigation; Nivel gives its depth in the trail.
        /// </summary>
        public int Nivel { get; set; }
        public string Hash { get; set; }
        public long? TaxonomiaId { get; set; }
        public long? DepartamentoId { get; set; }
        public string Nome { get; set; }
    }
}
