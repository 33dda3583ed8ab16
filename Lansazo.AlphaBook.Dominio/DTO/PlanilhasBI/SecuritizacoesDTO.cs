/*
 * One row of the securitization spreadsheet: a division's customer and financial project, the
 * securitizer, three percentage shares, the base month and the issuing bank.
 */
using System;

namespace Lansazo.AlphaBook.Dominio.DTO.PlanilhasBI
{
    /// <summary>
    /// Linha da planilha 1 (Securitizacoes) das cargas manuais.
    /// </summary>
    public class SecuritizacoesDTO : LinhaPlanilha
    {
        public string Divisao { get; set; }
        public string CodigoCliente { get; set; }
        public string ProjetoFinanceiro { get; set; }
        public string Securitizadora { get; set; }
        public decimal PercentAusa { get; set; }
        public decimal PercentParceiro { get; set; }
        public decimal PercentSocio { get; set; }
        public DateTime MesBase { get; set; }
        /// <summary>
        /// BancoEmissor is plain text, not a reference to a BancoEmissorDTO row.
        /// </summary>
        public string BancoEmissor { get; set; }
    }
}
