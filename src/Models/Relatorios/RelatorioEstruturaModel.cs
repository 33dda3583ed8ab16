/*
 * Holds a user-hierarchy report: a central user, that user's parent and children, and the status
 * filters.
 */
using System.Collections.Generic;
using Lansazo.AlphaBook.Dominio.DTO;

namespace Lansazo.AlphaBook.Models.Relatorios
{
    public class RelatorioEstruturaModel
    {
        /// <summary>
        /// Central, Pai and Filhos start as empty, non-null objects, while Filtros starts as null.
        /// </summary>
        public RelatorioEstruturaModel()
        {
            Central = new UsuarioDto();
            Pai = new UsuarioDto();
            Filhos = new List<UsuarioDto>();
        }

        public UsuarioDto Central { get; set; }
        public UsuarioDto Pai { get; set; }
        public IEnumerable<UsuarioDto> Filhos { get; set; }
        public IEnumerable<StatusProjetoDto> Filtros { get; set; }
    }
}
