namespace Lansazo.AlphaBook.Dominio.Mensagens
{
    /// <summary>
    /// Mensagens dos contatos; MensagensController publica suas propriedades em /Mensagens/Contatos.js.
    /// </summary>
    public static class Contatos
    {
        public static string DadosRestritos { get { return "Dados restritos a {0}."; } }
        public static string AssociadoOutroUsuario { get { return "Este contato já está associado a outro usuário."; } }
    }
}
