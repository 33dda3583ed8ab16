/*
 * Plain data holder pairing an integer Id with a Nome.
 */
namespace Lansazo.AlphaBook.Dominio
{
    public class Produto
    {
        public int Id { get; set; }
        public string Nome { get; set; }
    }
}
