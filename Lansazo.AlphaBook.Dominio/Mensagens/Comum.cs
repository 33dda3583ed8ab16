/*
 * Shared message texts; several are format strings whose {0} the caller fills with a name.
 */
namespace Lansazo.AlphaBook.Dominio.Mensagens
{
    /// <summary>
    /// Mensagens comuns; MensagensController publica suas propriedades em /Mensagens/Comum.js.
    /// </summary>
    public static class Comum
    {
        public static string ErroInesperadoContateAdministrador { get { return "Ocorreu um erro inesperado. Contate o administrador do sistema."; } }
        /// <summary>
        /// One argument: "Nome" gives "O campo Nome deve ser preenchido."
        /// </summary>
        public static string DeveSerPreenchido { get { return "O campo {0} deve ser preenchido."; } }
        /// <summary>
        /// The same rule worded for a feminine noun, since the text starts with the article A.
        /// </summary>
        public static string DeveSerPreenchida { get { return "A {0} deve ser preenchida."; } }
        public static string DeveSerSelecionado { get { return "O campo {0} deve ser selecionado."; } }
        public static string ExcluidoComSucesso { get { return "Excluído com sucesso."; } }
        public static string JaCadastrado { get { return "Já existe {0} cadastrado."; } }
        public static string NaoPodeSerExcluidoItensAssociados { get { return "Não pode ser excluído: existem itens associados."; } }
        /// <summary>
        /// "Projeto" gives "Projeto não encontrado."
        /// </summary>
        public static string NaoEncontrado { get { return "{0} não encontrado."; } }
        /// <summary>
        /// For a transfer whose target is the project's current department.
        /// </summary>
        public static string PassagemMesmoDepartamento { get { return "O projeto já está neste departamento: escolha outro."; } }
    }
}
