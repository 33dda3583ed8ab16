// Stand-in for System.Web.Optimization (not served): bundles are lists of virtual paths, and
// Scripts.Render / Styles.Render write one tag per included file that exists (no minifying;
// the site sets EnableOptimizations to false).
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.Hosting;

namespace System.Web.Optimization
{
    /// <summary>
    /// Keeps bundles as lists of virtual paths and writes one tag for each listed file the virtual
    /// path provider finds; a path that names no bundle is treated as a single file.
    /// </summary>
    public class Bundle
    {
        public Bundle(string virtualPath)
        {
            Path = virtualPath;
            Arquivos = new List<string>();
        }

        public string Path { get; private set; }

        public List<string> Arquivos { get; private set; }

        public Bundle Include(params string[] virtualPaths)
        {
            Arquivos.AddRange(virtualPaths);
            return this;
        }
    }

    public class ScriptBundle : Bundle
    {
        public ScriptBundle(string virtualPath) : base(virtualPath) { }
    }

    public class StyleBundle : Bundle
    {
        public StyleBundle(string virtualPath) : base(virtualPath) { }
    }

    public class BundleCollection : List<Bundle>
    {
        public Bundle GetBundleFor(string virtualPath)
        {
            return this.FirstOrDefault(b => string.Equals(b.Path, virtualPath, StringComparison.OrdinalIgnoreCase));
        }
    }

    public static class BundleTable
    {
        private static readonly BundleCollection _bundles = new BundleCollection();

        public static BundleCollection Bundles { get { return _bundles; } }

        public static bool EnableOptimizations { get; set; }
    }

    internal static class Renderizador
    {
        internal static IHtmlString Render(string formato, string[] paths)
        {
            var html = new StringBuilder();

            foreach (var path in paths)
            {
                var bundle = BundleTable.Bundles.GetBundleFor(path);
                var arquivos = bundle == null ? new List<string> { path } : bundle.Arquivos;

                // Unlike the library, this stub never reads EnableOptimizations, so it never emits
                // a bundled or minified URL.
                foreach (var arquivo in arquivos.Where(Existe))
                    html.AppendFormat(formato, HttpUtility.HtmlAttributeEncode(VirtualPathUtility.ToAbsolute(arquivo))).AppendLine();
            }

            return new HtmlString(html.ToString());
        }

        private static bool Existe(string virtualPath)
        {
            return HostingEnvironment.VirtualPathProvider != null && HostingEnvironment.VirtualPathProvider.FileExists(virtualPath);
        }
    }

    public static class Scripts
    {
        public static IHtmlString Render(params string[] paths)
        {
            return Renderizador.Render("<script src=\"{0}\"></script>", paths);
        }
    }

    public static class Styles
    {
        public static IHtmlString Render(params string[] paths)
        {
            return Renderizador.Render("<link href=\"{0}\" rel=\"stylesheet\"/>", paths);
        }
    }
}
