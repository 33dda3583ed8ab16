/*
 * Serves a domain message class as JavaScript. The resource name maps to a type in the Dominio
 * assembly's Mensagens namespace, and each of its static string properties becomes an entry under
 * the script namespace's mensagens object.
 */
using Lansazo.AlphaBook.Dominio;
using System;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Web.Mvc;

namespace Lansazo.AlphaBook.Controllers
{
    public class MensagensController : Controller
    {
        public ActionResult Obter(string resource)
        {
            if (string.IsNullOrWhiteSpace(resource))
                return null;

            // For resource 'Comum', this gives 'Lansazo.AlphaBook.Dominio.Mensagens.Comum,
            // Lansazo.AlphaBook.Dominio'. The lookup is case-sensitive, and unknown names return
            // null.
            string tipo = string.Format("{0}.Mensagens.{1}, {0}", "Lansazo.AlphaBook.Dominio", resource);

            var t = Type.GetType(tipo, false, false);

            if (t == null)
                return null;

            resource = resource.ToLower();

            var mensagem = new StringBuilder();

            mensagem.Append(StringHelperExtensions.ToJsNamespaceDeclaration(Constantes.NamespaceJs));

            mensagem.Append(StringHelperExtensions.ToJsObjectDeclaration("mensagens", Constantes.NamespaceJs));

            // The '||{}' keeps an object created by an earlier load.
            mensagem.AppendFormat("{0}.mensagens.{1}={0}.mensagens.{1}||{{}};", Constantes.NamespaceJs, resource);

            foreach (var info in t.GetProperties().Where(p => p.PropertyType == typeof(string)))
                mensagem.AppendFormat("{0}.mensagens.{1}.{2} = '{3}';",
                    Constantes.NamespaceJs,
                    resource,
                    info.Name.ToCamelCaseWord(),
                    System.Web.HttpUtility.JavaScriptStringEncode((string)info.GetValue(null, null)));

            return new JavaScriptResult { Script = mensagem.ToString() };
        }

    }
}
