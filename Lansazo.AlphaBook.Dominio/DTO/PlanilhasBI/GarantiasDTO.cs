using System;

namespace Lansazo.AlphaBook.Dominio.DTO.PlanilhasBI
{
    /// <summary>
    /// Linha da planilha 12 (Garantias) das cargas manuais.
    /// </summary>
    public class GarantiasDTO : LinhaPlanilha
    {
        public string Divisao { get; set; }
        public string Operacao { get; set; }
        public DateTime MesBase { get; set; }
    }
}
