using System.ComponentModel;

namespace Lansazo.AlphaBook.Dominio
{
    /// <summary>
    /// Minutos antes do início em que o lembrete do compromisso aparece; SEM (None), sem lembrete.
    /// </summary>
    public enum Lembrete
    {
        [Description("Sem lembrete")]
        None = 0,
        [Description("Sem lembrete")]
        SEM = None,
        [Description("15 minutos antes")]
        QuinzeMinutos = 15,
        [Description("30 minutos antes")]
        TrintaMinutos = 30,
        [Description("1 hora antes")]
        UmaHora = 60,
        [Description("1 dia antes")]
        UmDia = 1440
    }

    /// <summary>
    /// Situação do compromisso: concluído; senão pendente depois do término; senão agendado.
    /// </summary>
    public enum StatusCompromisso
    {
        [Description("Agendado")]
        Agendado = 0,
        [Description("Pendente")]
        Pendente = 1,
        [Description("Concluído")]
        Concluido = 2
    }
}
