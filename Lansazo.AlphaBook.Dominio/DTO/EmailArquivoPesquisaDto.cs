namespace Lansazo.AlphaBook.Dominio.DTO
{
    /// <summary>
    /// Um arquivo escolhido para enviar por e-mail: o nome e onde achá-lo (a referência ou o
    /// conteúdo guardado).
    /// </summary>
    public class EmailArquivoPesquisaDto
    {
        public string Nome { get; set; }
        public string Referencia { get; set; }
        public System.Guid IdStream { get; set; }
    }
}
