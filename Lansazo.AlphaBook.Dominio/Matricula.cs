namespace Lansazo.AlphaBook.Dominio
{
    /// <summary>
    /// Matrícula (registro no cartório) de uma parte do terreno.
    /// </summary>
    public class Matricula
    {
        public string Numero { get; set; }
        public string Cartorio { get; set; }
        public decimal? Area { get; set; }
    }
}
