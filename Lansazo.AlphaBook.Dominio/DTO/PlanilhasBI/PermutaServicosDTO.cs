namespace Lansazo.AlphaBook.Dominio.DTO.PlanilhasBI
{
    /// <summary>
    /// Linha da planilha 17 (PermutaServicos) das cargas manuais.
    /// </summary>
    public class PermutaServicosDTO : LinhaPlanilha
    {
        public string Divisao { get; set; }
        public string Unidade { get; set; }
    }
}
