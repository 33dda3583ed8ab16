// Stand-in for the collection extensions of the maker's in-house framework, written from their
// callers. The callers reach them without a using of their own, through System.Linq.
using System.Collections.Generic;

namespace System.Linq
{
    public static class ColecaoExtensions
    {
        public static bool In<T>(this T valor, IEnumerable<T> valores)
        {
            return valores != null && valores.Contains(valor);
        }

        /// <summary>
        /// Junta os itens com o separador; uma coleção nula dá null.
        /// </summary>
        public static string Join<T>(this IEnumerable<T> valores, string separador)
        {
            return valores == null ? null : string.Join(separador, valores);
        }

        public static bool HasItems<T>(this IEnumerable<T> valores)
        {
            return valores != null && valores.Any();
        }

        /// <summary>
        /// Executa a ação em cada item, na ordem.
        /// </summary>
        public static void ForEach<T>(this IEnumerable<T> valores, Action<T> acao)
        {
            foreach (var valor in valores)
                acao(valor);
        }

        public static bool IsNullOrEmptyCollection<T>(this IEnumerable<T> valores)
        {
            return valores == null || !valores.Any();
        }
    }
}
