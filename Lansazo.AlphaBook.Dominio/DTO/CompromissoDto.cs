namespace Lansazo.AlphaBook.Dominio.DTO
{
    /// <summary>
    /// Compromisso da agenda (J30); os membros vêm com esse job.
    /// </summary>
    public class CompromissoDto
    {
    }
}
