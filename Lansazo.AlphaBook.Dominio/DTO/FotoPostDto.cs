namespace Lansazo.AlphaBook.Dominio.DTO
{
    /// <summary>
    /// Foto (anexo de imagem) de uma postagem.
    /// </summary>
    public class FotoPostDto
    {
        public long IdArquivo { get; set; }
        public string NomeOriginal { get; set; }
        public string Referencia { get; set; }
        public System.Guid IdStream { get; set; }
    }
}
