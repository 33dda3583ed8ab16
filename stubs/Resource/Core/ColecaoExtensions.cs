// Stand-in for the collection extensions of the maker's in-house framework (Resource.Core),
// written from their callers.
using System.Collections.Generic;
using System.Linq;

namespace Resource.Core
{
    public static class ColecaoExtensions
    {
        public static bool In<T>(this T valor, IEnumerable<T> valores)
        {
            return valores != null && valores.Contains(valor);
        }
    }
}
