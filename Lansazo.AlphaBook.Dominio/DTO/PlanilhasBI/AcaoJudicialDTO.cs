/*
 * One row of the lawsuit spreadsheet, on top of the sheet id, uploader and load date inherited
 * from LinhaPlanilha.
 */
using System;

namespace Lansazo.AlphaBook.Dominio.DTO.PlanilhasBI
{
    /// <summary>
    /// Linha da planilha 2 (AcaoJudicial) das cargas manuais.
    /// </summary>
    public class AcaoJudicialDTO : LinhaPlanilha
    {
        public int Considerar { get; set; }
        public string CodigoCliente { get; set; }
        public string TipoAcao { get; set; }
        public DateTime DataCitacao { get; set; }
        public DateTime MesBase { get; set; }
        public string StatusAcao { get; set; }
        public string TipoAcao2 { get; set; }
        /// <summary>
        /// DataEncerramento is a non-nullable DateTime, so a row always holds a value here, and it
        /// is DateTime.MinValue unless set.
        /// </summary>
        public DateTime DataEncerramento { get; set; }
        public int MaiorCitacao { get; set; }
        public int Localizado { get; set; }
        public int QtdeAcoesCliente { get; set; }
        public int OrdemPriorizacao { get; set; }
    }
}
