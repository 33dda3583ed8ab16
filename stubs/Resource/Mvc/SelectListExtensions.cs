// Stand-in for the MVC helpers of the maker's in-house framework, written from their callers,
// which reach them through System.Web.Mvc.
using System.Collections.Generic;
using System.Linq;

namespace System.Web.Mvc
{
    public static class SelectListExtensions
    {
        public static SelectList ToSelectList<T, TValor>(this IEnumerable<T> itens, Func<T, string> texto, Func<T, TValor> valor)
        {
            var opcoes = itens.Select(i => new SelectListItem { Text = texto(i), Value = Convert.ToString(valor(i)) }).ToList();
            return new SelectList(opcoes, "Value", "Text");
        }
    }
}
