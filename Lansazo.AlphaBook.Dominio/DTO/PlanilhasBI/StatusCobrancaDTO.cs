using System;

namespace Lansazo.AlphaBook.Dominio.DTO.PlanilhasBI
{
    /// <summary>
    /// Linha da planilha 21 (StatusCobranca) das cargas manuais.
    /// </summary>
    public class StatusCobrancaDTO : LinhaPlanilhaCliente
    {
        public DateTime MesBase { get; set; }
        public string StatusCobranca { get; set; }
    }
}
