/*
 * Wraps a sequence of notification DTOs in a view model; CriarModel stores the given reference,
 * even when it is null.
 */
using System.Collections.Generic;
using Lansazo.AlphaBook.Dominio.DTO;

namespace Lansazo.AlphaBook.Models.Home
{
    public class NotificacoesModel
    {
        public IEnumerable<NotificacaoDto> Notificacoes { get; set; }

        public static NotificacoesModel CriarModel(IEnumerable<NotificacaoDto> notificacoes)
        {
            return new NotificacoesModel { Notificacoes = notificacoes };
        }
    }
}
