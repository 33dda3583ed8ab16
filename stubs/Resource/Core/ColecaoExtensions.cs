// Stand-in for the collection extensions of the maker's in-house framework (Resource.Core),
// written from their callers.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Resource.Core
{
    public static class ColecaoExtensions
    {
        /// <summary>
        /// Converte cada item com o conversor dado, na ordem.
        /// </summary>
        public static List<TSaida> ConvertAll<T, TSaida>(this IEnumerable<T> itens, Converter<T, TSaida> conversor)
        {
            return itens.Select(i => conversor(i)).ToList();
        }
    }
}
