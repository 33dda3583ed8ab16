/*
 * A FAQ entry holding an id, a title and a description.
 */
namespace Lansazo.AlphaBook.Dominio.DTO
{
    public class FaqDto
    {
        public int Id { get; set; }
        public string Titulo { get; set; }
        public string Descricao { get; set; }
    }
}
