using System;
using System.Globalization;

namespace Lansazo.AlphaBook.Dominio
{
    /// <summary>
    /// Datas como as telas as mostram e recebem: dd/MM/yyyy; a agenda as manda também com a hora
    /// (e o dia da semana, como "20/12/2030 09:00 SEX"), lidas como no Brasil.
    /// </summary>
    public static class DataHelperExtensions
    {
        public const string FormatoData = "dd/MM/yyyy";

        private static readonly CultureInfo Brasil = new CultureInfo("pt-BR");

        public static string ToStringFormat(this DateTime data)
        {
            return data.ToString(FormatoData, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Sem data, texto vazio.
        /// </summary>
        public static string ToStringFormat(this DateTime? data)
        {
            return data.HasValue ? data.Value.ToStringFormat() : string.Empty;
        }

        /// <summary>
        /// Texto vazio ou que não é uma data dá null.
        /// </summary>
        public static DateTime? ToDateTimeNullable(this string texto)
        {
            DateTime data;
            return DateTime.TryParse((texto ?? "").Trim(), Brasil, DateTimeStyles.None, out data) ? data : (DateTime?)null;
        }

        public static DateTime ToDateTime(this string texto)
        {
            return DateTime.Parse((texto ?? "").Trim(), Brasil);
        }

        public static bool IsValidDateTime(this string texto)
        {
            return texto.ToDateTimeNullable().HasValue;
        }
    }
}
