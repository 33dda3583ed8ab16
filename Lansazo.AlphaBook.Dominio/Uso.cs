namespace Lansazo.AlphaBook.Dominio
{
    /// <summary>
    /// Uso do terreno (residencial, comercial...).
    /// </summary>
    public class Uso
    {
        public int Id { get; set; }
        public string Nome { get; set; }
        public bool Padrao { get; set; }
    }
}
