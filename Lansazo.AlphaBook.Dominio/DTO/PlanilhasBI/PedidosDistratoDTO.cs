using System;

namespace Lansazo.AlphaBook.Dominio.DTO.PlanilhasBI
{
    /// <summary>
    /// Linha da planilha 15 (PedidosDistrato) das cargas manuais.
    /// </summary>
    public class PedidosDistratoDTO : LinhaPlanilhaCliente
    {
        public DateTime MesBase { get; set; }
    }
}
