using System;

namespace Lansazo.AlphaBook.Dominio.DTO.PlanilhasBI
{
    /// <summary>
    /// Linha da planilha 13 (IrrevogavelIrretratavel) das cargas manuais.
    /// </summary>
    public class IrrevogavelIrretratavelDTO : LinhaPlanilhaCliente
    {
        public DateTime MesBase { get; set; }
    }
}
