/*
 * Message texts for postings; none takes format arguments.
 */
namespace Lansazo.AlphaBook.Dominio.Mensagens
{
    /// <summary>
    /// Mensagens das postagens; MensagensController publica suas propriedades em /Mensagens/Post.js.
    /// </summary>
    public static class Post
    {
        public static string NenhumProjetoSelecionado { get { return "Nenhum projeto selecionado."; } }
        public static string PostagemNaoEncontrada { get { return "Postagem não encontrada."; } }
        public static string SemPermissaoExcluir { get { return "Você não pode excluir esta postagem."; } }
        /// <summary>
        /// Ties to DadosProjeto.Principal: a posting's main project stays linked to it.
        /// </summary>
        public static string ProjetoPrincipalNaoPodeSerDesassociado { get { return "O projeto principal da postagem não pode ser desassociado."; } }
        /// <summary>
        /// Only a public posting may mark a stage; PostagemPrivacidade.Publica is that privacy.
        /// </summary>
        public static string EtapaSomentePostagemPublica { get { return "Só uma postagem pública pode marcar uma etapa."; } }
    }
}
