/*
 * Pairs a file id with a taxonomy classification id, with no logic.
 */
namespace Lansazo.AlphaBook.Models
{
    public class DadosTaxonomiaModel
    {
        public long ArquivoId { get; set; }
        public long ClassificacaoTaxonomiaId { get; set; }
    }
}
