namespace Lansazo.AlphaBook.Dominio
{
    /// <summary>
    /// Os dados financeiros de um uso do terreno (J21).
    /// </summary>
    public class DadosFinanceirosUso
    {
        public Uso Uso { get; set; }
    }
}
