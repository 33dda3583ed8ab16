namespace Lansazo.AlphaBook.Dominio
{
    /// <summary>
    /// Clima da cidade do projeto ou do usuário (J03); os membros vêm com esse job.
    /// </summary>
    public class Clima
    {
    }
}
