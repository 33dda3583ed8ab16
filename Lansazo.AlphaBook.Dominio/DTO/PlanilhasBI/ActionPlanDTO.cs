namespace Lansazo.AlphaBook.Dominio.DTO.PlanilhasBI
{
    /// <summary>
    /// Linha da planilha 3 (ActionPlan) das cargas manuais.
    /// </summary>
    public class ActionPlanDTO : LinhaPlanilhaCliente
    {
        public string NomeActionPlan { get; set; }
        public string MesInicio { get; set; }
    }
}
