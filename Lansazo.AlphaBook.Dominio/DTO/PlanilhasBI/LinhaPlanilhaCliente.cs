namespace Lansazo.AlphaBook.Dominio.DTO.PlanilhasBI
{
    /// <summary>
    /// Linha de planilha de uma unidade de cliente: divisão, unidade, cliente e projeto financeiro.
    /// </summary>
    public abstract class LinhaPlanilhaCliente : LinhaPlanilha
    {
        public string Divisao { get; set; }
        public string Unidade { get; set; }
        public string CodigoCliente { get; set; }
        public string ProjetoFinanceiro { get; set; }
    }
}
