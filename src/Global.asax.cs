/*
 * Sets up the MVC application at startup and takes over some unhandled errors. Application_Start
 * registers areas, bundles, the global filter and routes, in that order. The routes for generated
 * JavaScript are added before the generic controller/action/id route so that they match first.
 * Script and style bundles are declared with optimization turned off, and output caching can vary
 * by Windows login. Application_Error turns HTTP 403 exceptions into a page rendered directly by
 * ErroController.
 */
using System.Web;
using System.Web.Mvc;
using System.Web.Optimization;
using System.Web.Routing;
using Lansazo.AlphaBook.Controllers;
using Lansazo.AlphaBook.Util;
using System;

namespace Lansazo.AlphaBook
{
    /// <summary>
    /// The static Register methods take their collections as parameters, so they act on whatever
    /// collection is passed; Application_Start passes the global ones.
    /// </summary>
    public class MvcApplication : HttpApplication
    {
        public static void RegisterGlobalFilters(GlobalFilterCollection filters)
        {
            // Applies HandleErrorAttribute to every controller action. It renders the shared Error
            // view only when custom errors are enabled, and it leaves alone any HttpException
            // whose code is not 500, so a 403 still reaches Application_Error.
            filters.Add(new HandleErrorAttribute());
        }

        public static void RegisterRoutes(RouteCollection routes)
        {
            // Routes are matched in the order they are added, so these script routes must stay
            // ahead of Default. Without that, Scripts/rotasMVC.js would be read by Default as
            // controller "Scripts", action "rotasMVC.js".
            MapearRotasJavascript(routes);
            MapearFuncionalidadesJavascript(routes);

            // Keeps .axd handler requests, such as WebResource.axd, out of MVC routing so that
            // their own handlers serve them.
            routes.IgnoreRoute("{resource}.axd/{*pathInfo}");
            // Fallback for everything else: "/" goes to HomeController.Index, and "Home/Index/7"
            // adds id = "7"; id may be left out.
            routes.MapRoute(
                "Default", // Route name
                "{controller}/{action}/{id}", // URL with parameters
                new { controller = "Home", action = "Index", id = UrlParameter.Optional } // Parameter defaults
            );
        }

        static void MapearFuncionalidadesJavascript(RouteCollection routes)
        {
            // Maps the URL Scripts/autorizacao.js to action ObterFunciondalidades of controller
            // Rotas. The action name must match the controller method exactly as spelled here, and
            // the same URL is included in the ~/Scripts/site bundle.
            routes.MapRoute(
                "AutorizacaoAlphabook",
                "Scripts/autorizacao.js",
                new { controller = "Rotas", action = "ObterFunciondalidades" });
        }

        /// <summary>
        /// Both routes answer a .js URL with output from a controller action instead of a file on
        /// disk.
        /// </summary>
        static void MapearRotasJavascript(RouteCollection routes)
        {
            // The URL has no parameters, so only the literal path Scripts/rotasMVC.js matches; it
            // goes to action Obter of controller Rotas.
            routes.MapRoute(
                "Rotas",
                "Scripts/rotasMVC.js",
                new { controller = "Rotas", action = "Obter" });

            // MVC anchors a constraint regex to the whole segment value, so ".+" requires resource
            // to have at least one character. For example, Mensagens/Comum.js reaches action Obter
            // of controller Mensagens with resource = "Comum".
            routes.MapRoute(
                "Mensagens",
                "Mensagens/{resource}.js",
                new { controller = "Mensagens", action = "Obter" },
                new { resource = @".+" }
            );
        }



        /// <summary>
        /// Only declares bundles; each name is a virtual URL that views render with Scripts.Render
        /// or Styles.Render, and the files come out in Include order.
        /// </summary>
        public static void RegisterBundles(System.Web.Optimization.BundleCollection bundles) {
           
            // jQuery core comes first because each plugin after it extends the jQuery object at
            // load time. The same list opens ~/Scripts/site.
            bundles.Add(new ScriptBundle("~/Scripts/jquery/plugins").Include(
                    "~/Scripts/jquery/jquery-1.10.2.min.js",
                    "~/Scripts/jquery/jquery.livequery.js",
                    "~/Scripts/jquery/jquery.animate-colors-min.js",
                    "~/Scripts/jquery/jquery.watermark.min.js",
                    "~/Scripts/jquery/jquery.maxlength-min.js",
                    "~/Scripts/jquery/jquery.meio.mask.js",
                    "~/Scripts/jquery/jquery.mousewheel.min.js",
                    "~/Scripts/jquery/jquery.touchSwipe.js",
                    "~/Scripts/jquery/jquery.clickOutside.js",
                    "~/Scripts/jquery/jquery.contentModal.js",
                    "~/Scripts/jquery/jquery.loading.js",
                    "~/Scripts/jquery/jquery.fcbkcomplete.js",
                    "~/Scripts/jquery/jquery.KeyEvents.js",
                    "~/Scripts/jquery/jquery.navegacao.js",
                    "~/Scripts/jquery/jquery.dialogo.js",
                    "~/Scripts/jquery/jquery.tabela.js",
                    "~/Scripts/jquery/jquery.tabela.header.js",
                    "~/Scripts/jquery/jquery.jstree.js",
                    "~/Scripts/jquery/jquery.PrintArea.js",
                    "~/Scripts/jquery/jquery.ba-hashchange.js",
                    "~/Scripts/jquery/galleria/galleria.js",
                    "~/Scripts/jquery/jquery.onPressEnter.js"
                    ));

            // Application scripts follow jQuery and come before jQuery UI. ScriptBundle keeps the
            // Include order, so a script that calls into another while loading must be listed
            // below it.
            bundles.Add(new ScriptBundle("~/Scripts/site").Include(
                    "~/Scripts/jquery/jquery-1.10.2.min.js",
                    "~/Scripts/jquery/jquery.livequery.js",
                    "~/Scripts/jquery/jquery.animate-colors-min.js",
                    "~/Scripts/jquery/jquery.watermark.min.js",
                    "~/Scripts/jquery/jquery.maxlength-min.js",
                    "~/Scripts/jquery/jquery.meio.mask.js",
                    "~/Scripts/jquery/jquery.mousewheel.min.js",
                    "~/Scripts/jquery/jquery.touchSwipe.js",
                    "~/Scripts/jquery/jquery.clickOutside.js",
                    "~/Scripts/jquery/jquery.contentModal.js",
                    "~/Scripts/jquery/jquery.loading.js",
                    "~/Scripts/jquery/jquery.fcbkcomplete.js",
                    "~/Scripts/jquery/jquery.KeyEvents.js",
                    "~/Scripts/jquery/jquery.navegacao.js",
                    "~/Scripts/jquery/jquery.dialogo.js",
                    "~/Scripts/jquery/jquery.tabela.js",
                    "~/Scripts/jquery/jquery.tabela.header.js",
                    "~/Scripts/jquery/jquery.jstree.js",
                    "~/Scripts/jquery/jquery.PrintArea.js",
                    "~/Scripts/jquery/jquery.ba-hashchange.js",
                    "~/Scripts/jquery/galleria/galleria.js",
                    "~/Scripts/jquery/jquery.onPressEnter.js",
                    "~/Scripts/core.js",
                    "~/Scripts/padroes.js",
                    "~/Scripts/mensagens.js",
                    "~/Scripts/autorizacao.js",
                    "~/Scripts/Autorizacao/funcoesAutorizacao.js",
                    "~/Scripts/util.js",
                    "~/Scripts/formControls.js",
                    "~/Scripts/setup.js",
                    "~/Scripts/serializacao.js",
                    "~/Scripts/validacaoFormatos.js",
                    "~/Scripts/json2.js",
                    "~/Scripts/maps.js",
                    "~/Scripts/namespace.js",
                    "~/Scripts/jquery-ui/jquery-ui-1.10.3.custom.js",
                    "~/Scripts/jquery-ui/jquery-te-1.4.0.min.js",
                    "~/Scripts/jquery-ui/jquery.multiselect.js",
                    "~/Scripts/jquery-ui/jquery-ui-sliderAccess.js",
                    "~/Scripts/jquery-ui/jquery-ui-timepicker-addon.js",
                    "~/Scripts/Home/clima.js",
                    "~/Scripts/Home/carrosselProjetos.js",
                    "~/Scripts/Home/dadosUsuario.js",
                    "~/Scripts/Home/notificacao.js",
                    "~/Scripts/Home/projetosRecebidos.js",
                    "~/Scripts/Home/projetosDepartamento.js",
                    "~/Scripts/Home/contadores.js",
                    "~/Scripts/Home/mapas.js",
                    "~/Scripts/Home/timeline.js",
                    "~/Scripts/Home/postagem.js",
                    "~/Scripts/Home/contatos.js",
                    "~/Scripts/Home/dadosProjeto.js",
                    "~/Scripts/Home/protocolos.js",
                    "~/Scripts/Home/inteligenciaMercado.js",
                    "~/Scripts/Home/agenda.js",
                    "~/Scripts/Home/linhaTempo.js",
                    "~/Scripts/Home/buscaGeral.js",
                    "~/Scripts/Home/associarProjetoPostagem.js",
                    "~/Scripts/Home/buscaGeral.js",
                    "~/Scripts/Home/aprovacaoEtapa.js",
                    "~/Scripts/Home/arquivoEmail.js",
                    "~/Scripts/Home/faq.js",
                    "~/Scripts/Home/relatorios.js",
                    "~/Scripts/Home/relatorio-estrutura.js",
                    "~/Scripts/Home/relatorio-landbank.js",
                    "~/Scripts/Home/relatorio-pipeline.js",
                    "~/Scripts/Home/relatorio-andamento-projetos.js",
                    "~/Scripts/Documentos/documentos.js",
                    "~/Scripts/Templates/templates.js",
                    "~/Scripts/Templates/modal-template.js",
                    "~/Scripts/Templates/modal-taxonomia.js",
                    "~/Scripts/Templates/modal-classificacao.js",
                    "~/Scripts/ArquivosManuais/arquivosmanuais.js",
                    "~/Scripts/PowerBi/powerbi.js",
                    "~/Scripts/jquery/orgchart/jquery.jOrgChart.js",
                    "~/Scripts/upload/plupload.js",
                    "~/Scripts/upload/plupload.gears.js",
                    "~/Scripts/upload/plupload.silverlight.js",
                    "~/Scripts/upload/plupload.flash.js",
                    "~/Scripts/upload/plupload.browserplus.js",
                    "~/Scripts/upload/plupload.html4.js",
                    "~/Scripts/upload/plupload.html5.js",
                    "~/Scripts/bootstrap/bootstrap.custom.js"
                    ));

            // Each entry has the Mensagens/{name}.js shape that the Mensagens route above matches.
            bundles.Add(new ScriptBundle("~/Mensagens/todas").Include(
                    "~/Mensagens/Comum.js",
                    "~/Mensagens/Agenda.js",
                    "~/Mensagens/ProjetosRecebidos.js",
                    "~/Mensagens/ProjetosDepartamento.js",
                    "~/Mensagens/Post.js",
                    "~/Mensagens/Contatos.js",
                    "~/Mensagens/Taxonomias.js",
                    "~/Mensagens/Documentos.js",
                    "~/Mensagens/AprovacaoEtapa.js",
                    "~/Mensagens/Upload.js"
                    ));

            // The classic theme script has a bundle of its own, so it can be rendered apart from
            // ~/Scripts/site.
            bundles.Add(new ScriptBundle("~/Scripts/galleria/themes/galleria.classic.js")
               .Include("~/Scripts/jquery/galleria/themes/classic/galleria.classic.js"));
            
           // Styles cascade in this order, so for selectors of equal specificity a file lower in
           // the list overrides one above it; moving entries can change how pages look.
           bundles.Add(new StyleBundle("~/Content/css/css").Include(
                    "~/Content/site.min.css",
                    "~/Content/site.css",
                    "~/Content/css/font/font.css",
                    "~/Content/css/Automplete/style.css",
                    "~/Content/css/padroes.css",
                    "~/Content/css/jquery-ui/jquery.multiselect.css",
                    "~/Content/css/jquery-ui/jquery-te-1.4.0.css",
                    "~/Content/css/jquery-ui/jquery-ui-1.10.3.custom.min.css",
                    "~/Content/css/auto-suggest.css",
                    "~/Content/css/jquery-ui/jqtree.css",
                    "~/Content/css/orgchart/jquery.jOrgChart.css",
                    "~/Content/css/home.css",
                    "~/Content/css/projetos-recebidos.css",
                    "~/Content/css/projetos-departamento.css",
                    "~/Content/css/mapas.css",
                    "~/Content/css/contatos-inserir.css",
                    "~/Content/css/detalhes-contato.css",
                    "~/Content/css/protocolos.css",
                    "~/Content/css/inteligencia-mercado.css",
                    "~/Content/css/contatos.css",
                    "~/Content/css/dados-projeto.css",
                    "~/Content/css/agenda.css",
                    "~/Content/css/linha-tempo.css",
                    "~/Content/css/linha-tempo-impressao-detalhe.css",
                    "~/Content/css/relatorios.css",
                    "~/Content/css/documentos.css",
                    "~/Content/css/linhaTempo.css",
                    "~/Content/css/aprovacao-etapa.css"));

            // The theme stylesheet is kept separate from ~/Content/css/css, matching its script
            // bundle.
            bundles.Add(new StyleBundle("~/Scripts/galleria/themes/galleria.classic.css")
               .Include("~/Scripts/jquery/galleria/themes/classic/galleria.classic.css"));
        }

        protected void Application_Start()
        {
            // Areas register first, so their routes enter RouteTable.Routes ahead of Default,
            // which RegisterRoutes adds later.
            AreaRegistration.RegisterAllAreas();

            RegisterBundles(BundleTable.Bundles);
            // Set to false, this makes Scripts.Render and Styles.Render emit one tag per file,
            // unbundled and unminified, whatever the compilation debug setting.
            BundleTable.EnableOptimizations = false;
            RegisterGlobalFilters(GlobalFilters.Filters);
            // Called last, so the area routes registered above stay in front of these routes.
            RegisterRoutes(RouteTable.Routes);
        }

        /// <summary>
        /// VaryByCustom "usuario": a saída em cache é guardada para cada login da requisição.
        /// </summary>
        public override string GetVaryByCustomString(HttpContext context, string custom)
        {
            // Any other custom string goes to the base method, which only knows "browser".
            // LOGON_USER holds the authenticated Windows login and is empty for anonymous
            // requests, so all anonymous requests share one cache entry.
            return custom == "usuario" ? context.Request.ServerVariables["LOGON_USER"] : base.GetVaryByCustomString(context, custom);
        }

        protected void Application_Error(object sender, EventArgs e)
        {
            // The "as" cast yields null for any exception that is not an HttpException, and null
            // also when no error is stored.
            var err = Server.GetLastError() as HttpException;

            // Tratar "A potentially dangerous Request.Path value was detected from the client (&#160;)" 
            ////              If HTTP Error Code = 403 (Denied)
            if (err == null || (err != null && err.GetHttpCode() != 403))
                return;

            // Only a 403 HttpException gets here; every other error returned above and goes
            // through normal ASP.NET error handling. Clearing drops any output already buffered,
            // so the response carries only the error page.
            Response.Clear();
            // The RouteData is built by hand rather than by URL matching; its controller and
            // action values choose the action and the view folder for the controller executed
            // below.
            RouteData routeData = new RouteData();

            routeData.Values.Add("controller", "Erro");
            //Manage third party errors
            if (err == null)
            {
                routeData.Values.Add("action", "Index");
            }
            else
            {
                // For a 403 the action is AcessoNegado.
                switch (err.GetHttpCode())
                {
                    case 403:
                        routeData.Values.Add("action", "AcessoNegado");
                        break;
                    case 404:
                        routeData.Values.Add("action", "NaoEncontrada");
                        break;
                    default:
                        routeData.Values.Add("action", "Index");
                        break;
                }
            }
            // clear the error as we are managing it here.
            Server.ClearError();
            // Without this, IIS in integrated mode may replace the response body with its own
            // error page for the status code.
            Response.TrySkipIisCustomErrors = true;
            // The controller is created directly instead of through the controller factory,
            // bypassing the routing of the failed request.
            IController errorController = new ErroController();
            var rc = new RequestContext(new HttpContextWrapper(Context), routeData);
            // Execute picks the action from routeData and writes the page into the current
            // Response.
            errorController.Execute(rc);
        }
    }
}
