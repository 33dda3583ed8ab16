namespace Lansazo.AlphaBook.Dominio.DTO.PlanilhasBI
{
    /// <summary>
    /// Linha da planilha 22 (TipoLote) das cargas manuais.
    /// </summary>
    public class TipoLoteDTO : LinhaPlanilha
    {
        public string Divisao { get; set; }
        public string Unidade { get; set; }
        public string TipoLote { get; set; }
    }
}
