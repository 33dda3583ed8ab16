namespace Lansazo.AlphaBook.Dominio
{
    /// <summary>
    /// Adiantamento previsto no contrato (J18); os membros vêm com esse job.
    /// </summary>
    public class ParticularidadeAdiantamento
    {
    }
}
