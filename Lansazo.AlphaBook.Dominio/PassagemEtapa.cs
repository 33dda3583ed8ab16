namespace Lansazo.AlphaBook.Dominio
{
    /// <summary>
    /// Parte da linha do tempo de um departamento (J22): a linha do tempo a mostra como escolha.
    /// </summary>
    public class PassagemEtapa
    {
        public long Id { get; set; }
        public string Nome { get; set; }
    }
}
