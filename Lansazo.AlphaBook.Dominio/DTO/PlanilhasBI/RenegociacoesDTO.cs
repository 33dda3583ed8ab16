using System;

namespace Lansazo.AlphaBook.Dominio.DTO.PlanilhasBI
{
    /// <summary>
    /// Linha da planilha 19 (Renegociacoes) das cargas manuais.
    /// </summary>
    public class RenegociacoesDTO : LinhaPlanilhaCliente
    {
        public DateTime MesBase { get; set; }
        public int QtdeRenegociacoes { get; set; }
        public string UltimaRenegociacao { get; set; }
    }
}
