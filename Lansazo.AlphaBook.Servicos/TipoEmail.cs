namespace Lansazo.AlphaBook.Servicos
{
    /// <summary>
    /// Os textos de e-mail (ids da tabela email) que o código pede pelo nome.
    /// </summary>
    public static class TipoEmail
    {
        public const int AtribuicaoUsuarioResponsavel = 1;
    }
}
