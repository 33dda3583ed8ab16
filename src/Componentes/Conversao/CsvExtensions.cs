using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;

namespace Lansazo.AlphaBook.Componentes.Conversao
{
    public static class CsvExtensions
    {
        private static readonly CultureInfo Cultura = CultureInfo.GetCultureInfo("pt-BR");

        /// <summary>
        /// CSV (separado por ponto e vírgula, UTF-8 com BOM, como o Excel abre) dos itens: uma
        /// coluna por propriedade do cabeçalho (nome da propriedade, título), na ordem dele.
        /// </summary>
        public static byte[] ParaCSV<T>(this IEnumerable<T> itens, Dictionary<string, string> cabecalho)
        {
            var propriedades = cabecalho.Keys.Select(nome => typeof(T).GetProperty(nome)).ToList();
            var csv = new StringBuilder();
            csv.AppendLine(string.Join(";", cabecalho.Values.Select(Campo)));

            foreach (var item in itens)
                csv.AppendLine(string.Join(";", propriedades.Select(p => Campo(Convert.ToString(p.GetValue(item, null), Cultura)))));

            return Encoding.UTF8.GetPreamble().Concat(Encoding.UTF8.GetBytes(csv.ToString())).ToArray();
        }

        /// <summary>
        /// O valor entre aspas quando tem separador, aspas ou quebra de linha.
        /// </summary>
        private static string Campo(string valor)
        {
            return valor.IndexOfAny(new[] { ';', '"', '\r', '\n' }) < 0 ? valor : "\"" + valor.Replace("\"", "\"\"") + "\"";
        }
    }
}
