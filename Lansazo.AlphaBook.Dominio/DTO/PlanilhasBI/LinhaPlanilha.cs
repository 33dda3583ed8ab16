using System;

namespace Lansazo.AlphaBook.Dominio.DTO.PlanilhasBI
{
    /// <summary>
    /// Linha de uma planilha das cargas manuais: o tipo de planilha, quem a carregou e quando.
    /// </summary>
    public abstract class LinhaPlanilha
    {
        public int IdPlanilha { get; set; }
        public int UsuarioId { get; set; }
        public DateTime DataCarga { get; set; }
    }
}
