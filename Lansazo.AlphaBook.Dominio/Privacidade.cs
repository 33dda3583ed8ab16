namespace Lansazo.AlphaBook.Dominio
{
    public class Privacidade
    {
        public int? Id { get; set; }
        public string Nome { get; set; }
    }
}
