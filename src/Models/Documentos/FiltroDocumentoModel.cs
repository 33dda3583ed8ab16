/*
 * Holds document search criteria with no behavior; the nullable ids and level, and the string
 * fields left null, mark criteria that were not given.
 */
namespace Lansazo.AlphaBook.Models.Documentos
{
    public class FiltroDocumentoModel
    {
        public long? ProjetoId { get; set; }
        public string Hash { get; set; }
        public string HashInicial { get; set; }
        public string Nome { get; set; }
        public int? Nivel { get; set; }
        public long? DepartamentoId { get; set; }
        public long? TaxonomiaId { get; set; }
        public string Termo { get; set; }
        public string ControleSessao { get; set; }
        public string TileProjeto { get; set; }

        /// <summary>
        /// Document ids and template ids each travel as one string rather than as a collection.
        /// </summary>
        public string IdsDocumentos { get; set; }
        public string IdsTemplates { get; set; }
    }
}
