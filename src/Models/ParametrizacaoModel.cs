/*
 * Pairs a validity period id with a city id, with no logic.
 */
namespace Lansazo.AlphaBook.Models
{
    public class ParametrizacaoModel
    {
        public long VigenciaId { get; set; }
        public int CidadeId { get; set; }
    }
}
