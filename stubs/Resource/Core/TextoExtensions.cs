// Stand-in for the string and stream extensions of the maker's in-house framework, written from
// their callers. The callers reach them without a using of their own, through System and System.IO.
namespace System
{
    public static class TextoExtensions
    {
        public static bool IsNullOrWhiteSpace(this string valor)
        {
            return string.IsNullOrWhiteSpace(valor);
        }

        public static bool IsNullOrEmpty(this string valor)
        {
            return string.IsNullOrEmpty(valor);
        }

        /// <summary>
        /// Os primeiros tamanho caracteres do texto, com o sufixo quando ele foi cortado.
        /// </summary>
        public static string Truncate(this string valor, int tamanho, string sufixo)
        {
            return valor == null || valor.Length <= tamanho ? valor : valor.Substring(0, tamanho) + sufixo;
        }

        /// <summary>
        /// O valor, ou null quando ele é o padrão do tipo (false, 0): um filtro desmarcado não filtra.
        /// </summary>
        public static T? GetValueOrNull<T>(this T? valor) where T : struct
        {
            return valor.HasValue && !valor.Value.Equals(default(T)) ? valor : null;
        }

        /// <summary>
        /// A data do texto como as telas a escrevem: dd/MM/yyyy, e com hora dd/MM/yyyy HH:mm.
        /// </summary>
        public static DateTime ToDateTime(this string valor, bool comHora)
        {
            return DateTime.ParseExact((valor ?? "").Trim(), comHora ? "dd/MM/yyyy HH:mm" : "dd/MM/yyyy", Globalization.CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// O telefone como se lê: "(DDD) 3333-4444" (o hífen antes dos quatro últimos dígitos).
        /// </summary>
        public static string ToPhoneFormat(this string numero, string ddd)
        {
            if (string.IsNullOrEmpty(numero))
                return numero;

            var telefone = numero.Length > 4 ? numero.Insert(numero.Length - 4, "-") : numero;
            return string.IsNullOrEmpty(ddd) ? telefone : string.Format("({0}) {1}", ddd, telefone);
        }
    }
}

namespace System.IO
{
    public static class StreamExtensions
    {
        /// <summary>
        /// O conteúdo do stream, da posição atual ao fim.
        /// </summary>
        public static byte[] ToBytes(this Stream stream)
        {
            using (var memoria = new MemoryStream())
            {
                stream.CopyTo(memoria);
                return memoria.ToArray();
            }
        }
    }
}
