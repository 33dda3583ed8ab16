// Stand-in for the script-writing string extensions of the maker's in-house framework
// (Resource.Web.Extensions), written from their callers.
namespace Resource.Web.Extensions
{
    public static class JavascriptExtensions
    {
        /// <summary>
        /// "a.b.c" dá "var a = a || {};a.b = a.b || {};a.b.c = a.b.c || {};".
        /// </summary>
        public static string ToJsNamespaceDeclaration(this string nomeNamespace)
        {
            var partes = nomeNamespace.Split('.');
            var sb = new System.Text.StringBuilder();
            var atual = partes[0];
            sb.AppendFormat("var {0} = {0} || {{}};", atual);

            for (var i = 1; i < partes.Length; i++)
            {
                atual = atual + "." + partes[i];
                sb.AppendFormat("{0} = {0} || {{}};", atual);
            }

            return sb.ToString();
        }

        /// <summary>
        /// Declara o objeto nomeObjeto (que pode ter pontos) dentro do namespace dado.
        /// </summary>
        public static string ToJsObjectDeclaration(this string nomeObjeto, string nomeNamespace)
        {
            var completo = nomeNamespace + "." + nomeObjeto;
            return string.Format("{0} = {0} || {{}};", completo);
        }

        /// <summary>
        /// "ObterDados" dá "obterDados".
        /// </summary>
        public static string ToCamelCaseWord(this string palavra)
        {
            if (string.IsNullOrEmpty(palavra))
                return palavra;

            return char.ToLowerInvariant(palavra[0]) + palavra.Substring(1);
        }
    }
}
