/*
 * An icon a Link can show, with its id, name and class.
 */
namespace Lansazo.AlphaBook.Dominio
{
    public class IconeLink
    {
        public int Id { get; set; }
        public string Nome { get; set; }
        public string Classe { get; set; }
    }
}
