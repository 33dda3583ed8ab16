namespace Lansazo.AlphaBook.Dominio
{
    public class Privacidade
    {
        public long Id { get; set; }
        public string Nome { get; set; }
    }
}
