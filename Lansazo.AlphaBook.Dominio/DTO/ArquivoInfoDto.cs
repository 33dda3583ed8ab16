using System;

namespace Lansazo.AlphaBook.Dominio.DTO
{
    /// <summary>
    /// Documento ou template no detalhe: a versão atual, quem a enviou, a postagem e o projeto dela.
    /// </summary>
    public class ArquivoInfoDto
    {
        public long IdArquivo { get; set; }
        public string NomeOriginal { get; set; }
        public string Referencia { get; set; }
        public Guid IdStream { get; set; }
        public long PostagemId { get; set; }
        public long ProjetoId { get; set; }
        public long ClassificacaoTaxonomiaId { get; set; }
        public string Observacao { get; set; }
        public string Usuario { get; set; }
        public DateTime DataCriacao { get; set; }
        public long Tamanho { get; set; }
        public int Versoes { get; set; }
    }
}
