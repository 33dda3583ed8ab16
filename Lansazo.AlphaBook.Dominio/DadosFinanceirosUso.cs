namespace Lansazo.AlphaBook.Dominio
{
    /// <summary>
    /// Os dados financeiros de um uso do terreno (J21); o valor de venda e o ticket médio só são
    /// editados pela Aquisição de Terrenos.
    /// </summary>
    public class DadosFinanceirosUso
    {
        public Uso Uso { get; set; }
        public int? QuantidadeUnidades { get; set; }
        public decimal? ValorVenda { get; set; }
        public decimal? TicketMedio { get; set; }
    }
}
