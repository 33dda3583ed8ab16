using System;

namespace Lansazo.AlphaBook.Dominio.DTO.PlanilhasBI
{
    /// <summary>
    /// Linha da planilha 20 (ScoreSerasa) das cargas manuais.
    /// </summary>
    public class ScoreSerasaDTO : LinhaPlanilhaCliente
    {
        public DateTime MesBase { get; set; }
        public string Score { get; set; }
    }
}
