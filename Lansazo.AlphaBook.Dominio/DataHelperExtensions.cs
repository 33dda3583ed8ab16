using System;
using System.Globalization;

namespace Lansazo.AlphaBook.Dominio
{
    /// <summary>
    /// Datas como as telas as mostram e recebem: dd/MM/yyyy, ou com a hora (a agenda).
    /// </summary>
    public static class DataHelperExtensions
    {
        public const string FormatoData = "dd/MM/yyyy";

        private static readonly string[] FormatosLeitura = { FormatoData, FormatoData + " H:mm", FormatoData + " H:mm:ss" };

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
            return DateTime.TryParseExact((texto ?? "").Trim(), FormatosLeitura, CultureInfo.InvariantCulture, DateTimeStyles.None, out data)
                ? data : (DateTime?)null;
        }

        public static DateTime ToDateTime(this string texto)
        {
            return DateTime.ParseExact((texto ?? "").Trim(), FormatosLeitura, CultureInfo.InvariantCulture, DateTimeStyles.None);
        }

        public static bool IsValidDateTime(this string texto)
        {
            return texto.ToDateTimeNullable().HasValue;
        }
    }
}
