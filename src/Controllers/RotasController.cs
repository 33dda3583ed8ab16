/*
 * Builds JavaScript at request time that publishes server-side values under the portal root
 * object. Obter reflects over every Controller subtype in this assembly and writes each action's
 * URL, plus some static content paths, under rotas. ObterFunciondalidades writes the members of
 * three domain enums under autorizacao. Both return the script as a JavaScriptResult for the page
 * to load.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Web.Mvc;
using Lansazo.AlphaBook.Dominio.Permissao;
using Resource.Web.Extensions;

namespace Lansazo.AlphaBook.Controllers
{
    public class RotasController : Controller
    {
        [HttpGet]
        public JavaScriptResult Obter()
        {
            var controllerType = typeof(Controller);


            var sb = new StringBuilder();
            // Declarations come first: the root, then each object, before any assignment into it,
            // because a JavaScript assignment such as a.b.c = '...' fails if a.b does not yet
            // exist.
            sb.Append(Constantes.NamespaceJsPortal.ToJsNamespaceDeclaration());
            sb.Append("rotas".ToJsObjectDeclaration(Constantes.NamespaceJsPortal));

            // Only types in the assembly that holds RotasController are scanned, so controllers
            // from referenced assemblies get no routes.
            var controllers = Assembly.GetAssembly(typeof(RotasController))
                                      .GetTypes()
                                      .Where(t => t != controllerType && controllerType.IsAssignableFrom(t))
                                      .Select(type => new ReflectedControllerDescriptor(type));

            foreach (var controller in controllers)
            {
                var controllerName = controller.ControllerName.ToCamelCaseWord();
                var controllerNamespace = string.Format("rotas.{0}", controllerName);
                sb.Append(controllerNamespace.ToJsObjectDeclaration(Constantes.NamespaceJsPortal));

                foreach (var action in controller.GetCanonicalActions())
                {
                    // For example, TimelineController.Home becomes
                    // "lansazo.alphabook.rotas.timeline.home = '/Timeline/Home';" when names are
                    // camel-cased and the URL comes from the routing table.
                    sb.AppendFormat("{0}.rotas.{1}.{2} = '{3}';",
                                    Constantes.NamespaceJsPortal,
                                    controllerName,
                                    action.ActionName.ToCamelCaseWord(),
                                    Url.Action(action.ActionName, controller.ControllerName));
                }

                // Url.Content resolves the ~ prefix against the application root, so these paths
                // stay correct when the site runs in a virtual directory.
                sb.AppendFormat("{0}.rotas.content = '{1}';", Constantes.NamespaceJsPortal, Url.Content("~/Content/"));
            }

            sb.AppendFormat("{0}.rotas.uploadFlash = '{1}';",
                Constantes.NamespaceJsPortal,
                Url.Content("~/Content/Upload/plupload.flash.swf"));

            sb.AppendFormat("{0}.rotas.uploadSilverlight = '{1}';",
                Constantes.NamespaceJsPortal,
                Url.Content("~/Content/Upload/plupload.silverlight.xap"));

            return JavaScript(sb.ToString());
        }

        [HttpGet]
        public JavaScriptResult ObterFunciondalidades()
        {
            var sb = new StringBuilder();
            sb.Append(Constantes.NamespaceJsPortal.ToJsNamespaceDeclaration());
            sb.Append("autorizacao".ToJsObjectDeclaration(Constantes.NamespaceJsPortal));

            var nomesEnums = new[] { "Secao", "Funcionalidade", "Acao" };
            var assembly = Assembly.GetAssembly(typeof(Autorizacao));

            foreach (string t in nomesEnums)
            {
                // The enum is looked up by full name in the assembly that holds Autorizacao; if no
                // such type exists, GetType returns null and the next line throws a
                // NullReferenceException.
                var tipo = assembly.GetType("Lansazo.AlphaBook.Dominio." + t);

                var namespaceTipo = string.Format("autorizacao.{0}", tipo.Name.ToCamelCaseWord());
                sb.Append(namespaceTipo.ToJsObjectDeclaration(Constantes.NamespaceJsPortal));

                // For an enum, the public static fields are its members, and GetRawConstantValue
                // yields the underlying number, which is written as a quoted string; for example,
                // a Secao member Abc = 2 gives lansazo.alphabook.autorizacao.secao.abc = '2';
                foreach (var campo in tipo.GetFields(BindingFlags.Public | BindingFlags.Static))
                {
                    sb.AppendFormat("{0}.autorizacao.{1}.{2} = '{3}';",
                                    Constantes.NamespaceJsPortal,
                                    tipo.Name.ToCamelCaseWord(),
                                    campo.Name.ToCamelCaseWord(),
                                    campo.GetRawConstantValue());
                }
            }

            return JavaScript(sb.ToString());
        }
    }
}
