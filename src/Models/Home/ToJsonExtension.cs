/*
 * Serializes any object to a JSON string with JavaScriptSerializer; the recursion depth and
 * maximum JSON length change only when given, and otherwise the serializer's defaults apply.
 */
using System.Web.Script.Serialization;

namespace Lansazo.AlphaBook.Models.Home
{
    public static class ToJsonExtension
    {
        public static string ToJson(this object objeto, int? limiteRecursao = null, int? tamanhoMaximoJson = null)
        {
            var serializer = new JavaScriptSerializer();
            if (limiteRecursao.HasValue)
                serializer.RecursionLimit = limiteRecursao.Value;
            if (tamanhoMaximoJson.HasValue)
                serializer.MaxJsonLength = tamanhoMaximoJson.Value;
            return serializer.Serialize(objeto);
        }
    }
}
