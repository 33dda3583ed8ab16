/*
 * Fixed agenda message texts; each property returns the same literal, and none takes format
 * arguments.
 */
namespace Lansazo.AlphaBook.Dominio.Mensagens
{
    /// <summary>
    /// Mensagens da agenda; MensagensController publica suas propriedades em /Mensagens/Agenda.js.
    /// </summary>
    public static class Agenda
    {
        public static string ProprioResponsavel { get { return "Você já é o responsável por este compromisso."; } }
        /// <summary>
        /// Deleting and changing name the same two roles, the appointment's responsible or the
        /// project's, so keep both texts in step.
        /// </summary>
        public static string ErroExclusao { get { return "Só o responsável pelo compromisso ou pelo projeto pode excluí-lo."; } }
        public static string UsuarioNaoPodeAlterarCompromisso { get { return "Só o responsável pelo compromisso ou pelo projeto pode alterá-lo."; } }
        public static string DataTerminoAnteriorInicio { get { return "O término do compromisso deve ser depois do início."; } }
    }
}
