namespace Lansazo.AlphaBook.Dominio.DTO
{
    /// <summary>
    /// Dados de mercado da cidade do projeto (J20); os membros vêm com esse job.
    /// </summary>
    public class DadosCidadeDto
    {
    }
}
