using System.Collections.Generic;

namespace Lansazo.AlphaBook.Dominio.DTO
{
    /// <summary>
    /// Detalhe de um documento: o arquivo, a classificação e a taxonomia dele e as classificações
    /// da taxonomia (para trocar a classificação).
    /// </summary>
    public class DocumentoDetalheDto
    {
        public ArquivoInfoDto Arquivo { get; set; }
        public ClassificacaoTaxonomiaDto ClassificacaoTaxonomia { get; set; }
        public TaxonomiaDto Taxonomia { get; set; }
        public IEnumerable<ClassificacaoTaxonomiaDto> Classificacoes { get; set; }
    }
}
