using System;

namespace Lansazo.AlphaBook.Dominio.DTO.PlanilhasBI
{
    /// <summary>
    /// Linha da planilha 11 (DonosCarteira) das cargas manuais.
    /// </summary>
    public class DonosCarteiraDTO : LinhaPlanilhaCliente
    {
        public DateTime MesBase { get; set; }
        public string DonoCarteira { get; set; }
        public string Segmento { get; set; }
    }
}
