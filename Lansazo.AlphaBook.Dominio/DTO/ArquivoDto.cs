namespace Lansazo.AlphaBook.Dominio.DTO
{
    /// <summary>
    /// Arquivo como a lista de anexos de uma postagem o mostra (J34), com a referência e o conteúdo
    /// guardado (IdStream) para baixá-lo; nas exclusões, a versão (IdHistoricoArquivo) e a
    /// postagem que recebe o aviso.
    /// </summary>
    public class ArquivoDto
    {
        public long IdArquivo { get; set; }
        public string NomeOriginal { get; set; }
        public System.DateTime DataCriacao { get; set; }
        public string Referencia { get; set; }
        public System.Guid IdStream { get; set; }
        public long PostagemId { get; set; }
        public long IdHistoricoArquivo { get; set; }

        /// <summary>
        /// O número da linha na lista da migração da biblioteca (a partir de 1).
        /// </summary>
        public long ColIndex { get; set; }
    }
}
