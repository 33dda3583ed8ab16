namespace Lansazo.AlphaBook.Dominio
{
    /// <summary>
    /// Status de uma etapa da linha do tempo, pelos códigos que PostagemModel usa (1 não se
    /// aplica, 3 e 4 iniciado, 5 concluída após o prazo, 6 concluída).
    /// </summary>
    public enum StatusEtapaEnum
    {
        NaoAplica = 1,
        AguardandoInicio = 3,
        AguardandoAprovacao = 4,
        ConcluidaAposPrazo = 5,
        Concluido = 6
    }
}
