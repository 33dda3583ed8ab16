namespace Lansazo.AlphaBook.Dominio.DTO
{
    /// <summary>
    /// Arquivo modelo de uma carga manual ("N - nome"): o número, o nome, o conteúdo e o tipo MIME.
    /// </summary>
    public class ArquivosManuais
    {
        public int Id { get; set; }
        public string NomeArquivo { get; set; }
        public byte[] Conteudo { get; set; }
        public string TipoMime { get; set; }
    }
}
