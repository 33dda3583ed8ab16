/*
 * Three string extension methods in the domain namespace, each passing its arguments unchanged to
 * the same-named JavascriptExtensions method and returning that result, so output and null
 * handling are the framework's.
 */
using Resource.Web.Extensions;

namespace Lansazo.AlphaBook.Dominio
{
    /// <summary>
    /// Extensões de texto usadas para escrever script; delegam às do framework.
    /// </summary>
    public static class StringHelperExtensions
    {
        public static string ToJsNamespaceDeclaration(this string nomeNamespace)
        {
            return JavascriptExtensions.ToJsNamespaceDeclaration(nomeNamespace);
        }

        /// <summary>
        /// The object name comes first and the namespace second, the same order the framework call
        /// takes.
        /// </summary>
        public static string ToJsObjectDeclaration(this string nomeObjeto, string nomeNamespace)
        {
            return JavascriptExtensions.ToJsObjectDeclaration(nomeObjeto, nomeNamespace);
        }

        public static string ToCamelCaseWord(this string palavra)
        {
            return JavascriptExtensions.ToCamelCaseWord(palavra);
        }
    }
}
