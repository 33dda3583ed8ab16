/*
 * A FAQ entry: its title, description text and a linked Usuario.
 */
namespace Lansazo.AlphaBook.Dominio
{
    public class Faq
    {
        public int Id { get; set; }
        public string Titulo { get; set; }
        public string Descricao { get; set; }
        public Usuario Usuario { get; set; }
    }
}
