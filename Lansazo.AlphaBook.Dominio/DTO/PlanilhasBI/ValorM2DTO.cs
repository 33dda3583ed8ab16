using System;

namespace Lansazo.AlphaBook.Dominio.DTO.PlanilhasBI
{
    /// <summary>
    /// Linha da planilha 23 (ValorM2) das cargas manuais.
    /// </summary>
    public class ValorM2DTO : LinhaPlanilha
    {
        public string Divisao { get; set; }
        public decimal ValorM2 { get; set; }
        public DateTime MesBase { get; set; }
    }
}
