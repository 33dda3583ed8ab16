namespace Lansazo.AlphaBook.Dominio
{
    public enum TipoPostagem
    {
        Protocolo = 1
    }

    /// <summary>
    /// Privacidades que o código nomeia (tabela privacidade): 3 departamento, 5 usuários específicos.
    /// </summary>
    public enum EPrivacidade
    {
        PrivadoDeToda = 3,
        UsuariosEspecificos = 5
    }

    /// <summary>
    /// A privacidade pública das postagens (a dos marcos de etapa).
    /// </summary>
    public enum PostagemPrivacidade
    {
        Publica = 1
    }
}
