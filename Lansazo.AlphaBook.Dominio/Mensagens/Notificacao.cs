/*
 * Error texts for notification actions: deleting one, liking its posting and changing it; none
 * takes format arguments.
 */
namespace Lansazo.AlphaBook.Dominio.Mensagens
{
    /// <summary>
    /// Mensagens das notificações.
    /// </summary>
    public static class Notificacao
    {
        public static string ExcluirNotificacaoUsuarioErro { get { return "Não foi possível excluir a notificação."; } }
        public static string CurtirNotificacaoPost { get { return "Não foi possível curtir a postagem da notificação."; } }
        public static string AlterarStatusNotificacao { get { return "Não foi possível alterar a notificação."; } }
    }
}
