using Lansazo.AlphaBook.Dominio;

namespace Lansazo.AlphaBook.Models.Home
{
    /// <summary>
    /// Posted form for sending selected files by e-mail; recipients and blind copies come through
    /// as single raw strings.
    /// </summary>
    public class EnviarArquivoEmailModel
    {
        public string Destinatarios { get; set; }
        public string CCO { get; set; }
        public string Conteudo { get; set; }
        public string[] ArquivosSelecionados { get; set; }
        public string Assunto { get; set; }
        public long? PostagemId { get; set; }
        public long? PrivacidadeId { get; set; }

        /// <summary>
        /// The user and department arguments are not copied into the result.
        /// </summary>
        internal ArquivoEmail ToDominio(int usuarioId, long departamentoId)
        {
            return new ArquivoEmail
                {                    
                    ArquivosSelecionados = ArquivosSelecionados,
                    Destinatarios = Destinatarios,
                    CCO = CCO,
                    Conteudo = Conteudo,
                    Assunto = Assunto,
                    PostagemId = PostagemId,
                    PrivacidadeId = PrivacidadeId
                };
        }
    }
}
