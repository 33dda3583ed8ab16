namespace Lansazo.AlphaBook.Dominio
{
    /// <summary>
    /// Passagem de etapas entre departamentos na linha do tempo (J22); os membros vêm com esse job.
    /// </summary>
    public class PassagemEtapa
    {
    }
}
