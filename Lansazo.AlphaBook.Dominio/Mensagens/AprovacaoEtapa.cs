namespace Lansazo.AlphaBook.Dominio.Mensagens
{
    /// <summary>
    /// Mensagens da linha do tempo e da aprovação de etapas; MensagensController publica suas
    /// propriedades em /Mensagens/AprovacaoEtapa.js.
    /// </summary>
    public static class AprovacaoEtapa
    {
        public static string EtapaNaoEncontrada { get { return "Etapa não encontrada na linha do tempo do projeto."; } }
        public static string ConclusaoNaoAguardaAprovacao { get { return "A conclusão desta etapa não está aguardando a sua aprovação."; } }
    }
}
