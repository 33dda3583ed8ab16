namespace Lansazo.AlphaBook.Dominio.DTO
{
    /// <summary>
    /// Arquivo como a lista de anexos de uma postagem o mostra (J34).
    /// </summary>
    public class ArquivoDto
    {
        public long IdArquivo { get; set; }
        public string NomeOriginal { get; set; }
        public System.DateTime DataCriacao { get; set; }
    }
}
