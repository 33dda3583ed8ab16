using System;

namespace Lansazo.AlphaBook.Dominio.DTO.PlanilhasBI
{
    /// <summary>
    /// Linha da planilha 18 (PlanoConstrutor) das cargas manuais.
    /// </summary>
    public class PlanoConstrutorDTO : LinhaPlanilha
    {
        public string Divisao { get; set; }
        public string Unidade { get; set; }
        public string CodigoCliente { get; set; }
        public DateTime MesBase { get; set; }
    }
}
