/*
 * Declares the user service's notification operations: unread count, paged list, marking read or
 * unread, deleting, liking a notified post and counting its likes, mostly keyed by user and
 * notification id.
 */
using System.Collections.Generic;
using System.ServiceModel;
using Lansazo.AlphaBook.Dominio.DTO;

namespace Lansazo.AlphaBook.Servicos.Contratos
{
    /// <summary>
    /// As notificações do usuário (J31).
    /// </summary>
    public partial interface IServicoUsuario
    {
        [OperationContract]
        int ObterQuantidadeNotificacoesNaoLidas(int usuarioId, long departamentoId);

        /// <summary>
        /// pagina = 1 is a C# default applied where the call is compiled; the message always
        /// carries a page value.
        /// </summary>
        [OperationContract]
        IEnumerable<NotificacaoDto> ListarNotificacoes(int usuarioId, long departamentoId, int pagina = 1);

        /// <summary>
        /// The bool lida picks between the two states, so one operation covers both.
        /// </summary>
        [OperationContract]
        void AlterarStatusNotificacaoParaLidaNaoLida(long notificacaoId, int usuarioId, bool lida);

        [OperationContract]
        void ExcluirNotificacaoUsuario(int usuarioId, long notificacaoId);

        [OperationContract]
        bool CurtirNotificacaoPost(bool curtir, int usuarioId, long notificacaoId);

        [OperationContract]
        int ObterQuantidadeCurtirNotificacao(long notificacaoId);
    }
}
