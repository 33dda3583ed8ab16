/*
 * One count for a project, keyed by which TipoContador it measures.
 */
namespace Lansazo.AlphaBook.Dominio.DTO.Projeto
{
    public class ContadorDto
    {
        public long ProjetoId { get; set; }
        public TipoContador Contador { get; set; }
        public int Quantidade { get; set; }
    }
}
