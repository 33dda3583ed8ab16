using System;

namespace Lansazo.AlphaBook.Dominio.DTO.PlanilhasBI
{
    /// <summary>
    /// Linha da planilha 16 (PercentualVendido) das cargas manuais.
    /// </summary>
    public class PercentualVendidoDTO : LinhaPlanilha
    {
        public string Divisao { get; set; }
        public decimal PercentVendido { get; set; }
        public DateTime MesBase { get; set; }
    }
}
