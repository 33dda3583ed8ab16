/*
 * Pairs an optional session id with a list of document navigation entries.
 */
using System.Collections.Generic;

namespace Lansazo.AlphaBook.Models.Home
{
    public class ControleSessaoNavegacao
    {
        public long? IdSessao { get; set; }

        /// <summary>
        /// Coleção do model
        /// </summary>
        public List<NavegacaoDocumentoModel> Navegacao { get; set; }
    }
}
