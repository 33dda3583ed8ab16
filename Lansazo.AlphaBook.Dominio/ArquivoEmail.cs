namespace Lansazo.AlphaBook.Dominio
{
    /// <summary>
    /// E-mail com arquivos: os arquivos escolhidos vêm pelas referências deles; de uma postagem,
    /// o id e a privacidade dela.
    /// </summary>
    public class ArquivoEmail
    {
        public string[] ArquivosSelecionados { get; set; }
        public string Destinatarios { get; set; }
        public string CCO { get; set; }
        public string Conteudo { get; set; }
        public string Assunto { get; set; }
        public long? PostagemId { get; set; }
        public long? PrivacidadeId { get; set; }
    }
}
