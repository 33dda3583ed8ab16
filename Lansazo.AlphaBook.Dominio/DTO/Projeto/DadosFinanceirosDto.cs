/*
 * The project's financial data by use, with two screen permission flags, convertible into the
 * DadosFinanceiros domain object.
 */
using System.Collections.Generic;

namespace Lansazo.AlphaBook.Dominio.DTO.Projeto
{
    /// <summary>
    /// Dados financeiros do projeto (J21).
    /// </summary>
    public class DadosFinanceirosDto
    {
        public long IdProjeto { get; set; }
        public bool PermitidoAlteracao { get; set; }
        public bool PermiteEdicaoCampos { get; set; }
        /// <summary>
        /// Usos starts as an empty list, so it is not null unless null is assigned.
        /// </summary>
        public List<DadosFinanceirosUso> Usos { get; set; } = new List<DadosFinanceirosUso>();

        public DadosFinanceiros CriarDominio()
        {
            // Only the project id and the uses go to the domain object; both permission flags are
            // left behind.
            return new DadosFinanceiros { IdProjeto = IdProjeto, Usos = Usos };
        }
    }
}
