namespace Lansazo.AlphaBook.Dominio
{
    /// <summary>
    /// Um lado da passagem (o departamento).
    /// </summary>
    public class DadosPassagem
    {
        public Departamento Departamento { get; set; }
    }
}
