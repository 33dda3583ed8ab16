using System;

namespace Lansazo.AlphaBook.Dominio.DTO
{
    /// <summary>
    /// Item da busca ou navegação da taxonomia (ResultadoBuscaDocumentoModel): uma pasta (Pasta:
    /// um departamento ou uma taxonomia) ou um documento (Id do arquivo, com a classificação, a
    /// versão atual e quem a enviou).
    /// </summary>
    public class DocumentoDto
    {
        public long Id { get; set; }
        public string Nome { get; set; }
        public bool Pasta { get; set; }
        public long? DepartamentoId { get; set; }
        public long? TaxonomiaId { get; set; }
        public string Classificacao { get; set; }
        public string Referencia { get; set; }
        public Guid IdStream { get; set; }
        public long PostagemId { get; set; }
        public string Usuario { get; set; }
        public DateTime? DataCriacao { get; set; }
        public long Tamanho { get; set; }
    }
}
