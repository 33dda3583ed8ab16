/*
 * A training material: its title, the id of its user and the Arquivo holding the file.
 */
namespace Lansazo.AlphaBook.Dominio
{
    public class MaterialTreinamento
    {
        public int Id { get; set; }
        public string Titulo { get; set; }
        public int UsuarioId { get; set; }
        public Arquivo Arquivo { get; set; }
    }
}
