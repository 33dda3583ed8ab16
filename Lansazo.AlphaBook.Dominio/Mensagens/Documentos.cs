/*
 * Message texts for documents and templates; several take format arguments.
 */
namespace Lansazo.AlphaBook.Dominio.Mensagens
{
    /// <summary>
    /// Mensagens dos documentos e templates; MensagensController publica suas propriedades em /Mensagens/Documentos.js.
    /// </summary>
    public static class Documentos
    {
        public static string ArquivoDeveTerMesmaExtensao { get { return "A nova versão deve ter a mesma extensão do arquivo original."; } }
        public static string DocumentoNovaVersao { get { return "Nova versão do documento {0}"; } }
        public static string ApenasUsuariosAdministradoresPodemExcluir { get { return "Apenas usuários administradores podem excluir {0}."; } }
        /// <summary>
        /// Three arguments in order: the document name, when it was deleted and by whom.
        /// </summary>
        public static string DocumentoAnexoExcluido { get { return "O documento {0} foi excluído em {1} por {2}."; } }
        public static string NaoEhPossivelExcluirUltimaVersao { get { return "Não é possível excluir a última versão."; } }
        public static string ArquivoVazio { get { return "O arquivo {0} está vazio."; } }
        /// <summary>
        /// N0 formats with group separators and no decimals by the current culture: 12345678 and
        /// 10000000 in pt-BR read 12.345.678 and 10.000.000.
        /// </summary>
        public static string LimiteEmailExcedido { get { return "Os arquivos somam {0:N0} bytes, acima do limite de {1:N0} bytes."; } }
    }
}
