namespace Lansazo.AlphaBook.Dominio.DTO.PlanilhasBI
{
    /// <summary>
    /// Linha da planilha 14 (JundiaiFixa) das cargas manuais.
    /// </summary>
    public class JundiaiFixaDTO : LinhaPlanilha
    {
        public string Divisao { get; set; }
        public string Unidade { get; set; }
    }
}
