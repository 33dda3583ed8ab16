namespace Lansazo.AlphaBook.Dominio
{
    /// <summary>
    /// Texto de um e-mail que o portal envia.
    /// </summary>
    public class Email
    {
        public long Id { get; set; }
        public string Nome { get; set; }
        public string Assunto { get; set; }
        public string Descricao { get; set; }
    }
}
