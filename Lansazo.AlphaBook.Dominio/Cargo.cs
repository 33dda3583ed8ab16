/*
 * A job title with its name and the department it belongs to.
 */
namespace Lansazo.AlphaBook.Dominio
{
    public class Cargo
    {
        public int Id { get; set; }
        public string Nome { get; set; }
        public Departamento Departamento { get; set; }
    }
}
