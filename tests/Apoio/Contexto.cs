using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Web;
using System.Web.Mvc;
using System.Web.Routing;
using Xunit;

// Os testes dividem o banco de testes e a configuração: rodam um de cada vez.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace Lansazo.AlphaBook.Tests.Apoio
{
    /// <summary>
    /// Junta um controller a uma requisição como o MVC faz: contexto, rotas do site e o filtro de acesso.
    /// </summary>
    public static class Contexto
    {
        public static readonly RouteCollection Rotas;

        /// <summary>
        /// Ao iniciar, o runtime do ASP.NET troca a configuração do processo pela do site, que fora
        /// dele não acha a dos testes: ele é iniciado aqui, uma vez, e a configuração de antes volta.
        /// </summary>
        static Contexto()
        {
            var sistema = typeof(System.Configuration.ConfigurationManager).GetField("configSystem", BindingFlags.NonPublic | BindingFlags.Static);
            ConnectionString = System.Configuration.ConfigurationManager.ConnectionStrings["AlphaBook"].ConnectionString;
            var daConfiguracao = sistema.GetValue(null);
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(HttpRuntime).TypeHandle);
            sistema.SetValue(null, daConfiguracao);
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Servicos.ServicoBase).TypeHandle);
            Rotas = CriarRotas();
        }

        public static readonly string ConnectionString;

        /// <summary>
        /// A configuração dos testes (a do assembly). Quando um teste inicia o HttpRuntime do Mono
        /// (o UrlHelper, por exemplo), ele a troca pela do site, vazia fora dele: sem as chaves e os
        /// endpoints que os serviços leem a cada chamada. Cada teste começa com ela de volta.
        /// </summary>
        private static readonly object Configuracao = typeof(System.Configuration.ConfigurationManager)
            .GetField("configSystem", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);

        public static void RestaurarConfiguracao()
        {
            typeof(System.Configuration.ConfigurationManager).GetMethod("ChangeConfigurationSystem", BindingFlags.Static | BindingFlags.NonPublic)
                .Invoke(null, new[] { Configuracao });
        }

        /// <summary>
        /// O login que a requisição carrega (DOMINIO\login), o do usuário do seed. Fora do site, o
        /// WebConfigurationManager do Mono nem sempre acha o UserTest da configuração.
        /// </summary>
        public const string Usuario = "LANSAZO\\admin.alphabook";

        private static RouteCollection CriarRotas()
        {
            var rotas = new RouteCollection();
            MvcApplication.RegisterRoutes(rotas);
            return rotas;
        }

        public static T Preparar<T>(T controller, string metodo = "GET", NameValueCollection formulario = null) where T : Controller
        {
            var http = new HttpFalso(metodo, formulario ?? new NameValueCollection());
            http.Request.ServerVariables["LOGON_USER"] = Usuario;
            var rota = new RouteData();
            rota.Values["controller"] = typeof(T).Name.Replace("Controller", "");
            var requisicao = new RequestContext(http, rota);
            controller.ControllerContext = new ControllerContext(requisicao, controller);
            controller.Url = new UrlHelper(requisicao, Rotas);
            return controller;
        }

        /// <summary>
        /// Roda os filtros de autorização da ação como o MVC roda: primeiro o próprio controller
        /// (BaseController.OnAuthorization), depois os atributos do controller e da ação.
        /// </summary>
        public static T Autorizar<T>(T controller, string acao) where T : Controller
        {
            var descritor = new ReflectedControllerDescriptor(typeof(T)).FindAction(controller.ControllerContext, acao);
            var contexto = new AuthorizationContext(controller.ControllerContext, descritor);

            foreach (var filtro in FilterProviders.Providers.GetFilters(controller.ControllerContext, descritor)
                                                            .OrderBy(f => f.Order).Select(f => f.Instance).OfType<IAuthorizationFilter>())
                filtro.OnAuthorization(contexto);

            return controller;
        }

        /// <summary>
        /// Lê uma propriedade do objeto anônimo de um JsonResult.
        /// </summary>
        public static object Valor(ActionResult resultado, string propriedade)
        {
            var dados = ((JsonResult)resultado).Data;
            return dados.GetType().GetProperty(propriedade).GetValue(dados, null);
        }

        /// <summary>
        /// Executa SQL no banco de testes (a string de conexão da configuração dos testes).
        /// </summary>
        public static void Sql(string comando)
        {
            using (var banco = new Npgsql.NpgsqlConnection(ConnectionString))
            {
                banco.Open();
                using (var sql = new Npgsql.NpgsqlCommand(comando, banco))
                    sql.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// O modelo da view que a ação devolveu.
        /// </summary>
        public static T Modelo<T>(ActionResult resultado)
        {
            return (T)((ViewResultBase)resultado).Model;
        }

        /// <summary>
        /// O nome com um sufixo único, para os testes não dependerem uns dos outros.
        /// </summary>
        public static string Unico(string nome)
        {
            return nome + " " + System.Guid.NewGuid().ToString("N").Substring(0, 8);
        }

        /// <summary>
        /// O primeiro valor da consulta no banco de testes.
        /// </summary>
        public static long Escalar(string consulta)
        {
            using (var banco = new Npgsql.NpgsqlConnection(ConnectionString))
            {
                banco.Open();
                using (var sql = new Npgsql.NpgsqlCommand(consulta, banco))
                    return System.Convert.ToInt64(sql.ExecuteScalar());
            }
        }

        public static T Criar<T>(string acao, string metodo = "GET", NameValueCollection formulario = null) where T : Controller, new()
        {
            return Autorizar(Preparar(new T(), metodo, formulario), acao);
        }
    }

    /// <summary>
    /// Base das classes de teste: prepara o Contexto antes do primeiro teste.
    /// </summary>
    public abstract class Teste
    {
        protected Teste()
        {
            Assert.NotNull(Contexto.ConnectionString);
            Contexto.RestaurarConfiguracao();
        }
    }

    public class HttpFalso : HttpContextBase
    {
        private readonly RequisicaoFalsa _requisicao;
        private readonly RespostaFalsa _resposta = new RespostaFalsa();
        private readonly System.Collections.Hashtable _itens = new System.Collections.Hashtable();

        public HttpFalso(string metodo, NameValueCollection formulario)
        {
            _requisicao = new RequisicaoFalsa(metodo, formulario);
        }

        public override HttpRequestBase Request { get { return _requisicao; } }
        public override HttpResponseBase Response { get { return _resposta; } }
        public override System.Collections.IDictionary Items { get { return _itens; } }
        public override HttpSessionStateBase Session { get { return null; } }
        public override object GetService(System.Type serviceType) { return null; }
    }

    public class RequisicaoFalsa : HttpRequestBase
    {
        private readonly string _metodo;
        private readonly NameValueCollection _formulario;

        public RequisicaoFalsa(string metodo, NameValueCollection formulario)
        {
            _metodo = metodo;
            _formulario = formulario;
        }

        private readonly NameValueCollection _variaveis = new NameValueCollection();

        public override string this[string key] { get { return _formulario[key] ?? _variaveis[key]; } }
        public override string HttpMethod { get { return _metodo; } }
        public override NameValueCollection Form { get { return _formulario; } }
        public override NameValueCollection QueryString { get { return new NameValueCollection(); } }
        public override NameValueCollection Headers { get { return new NameValueCollection(); } }
        public override NameValueCollection ServerVariables { get { return _variaveis; } }
        public override HttpCookieCollection Cookies { get { return new HttpCookieCollection(); } }
        public override HttpFileCollectionBase Files { get { return null; } }
        public override string ApplicationPath { get { return "/"; } }
        public override string AppRelativeCurrentExecutionFilePath { get { return "~/"; } }
        public override string PathInfo { get { return ""; } }
        public override System.Uri Url { get { return new System.Uri("http://127.0.0.1/"); } }
    }

    public class RespostaFalsa : HttpResponseBase
    {
        private readonly StringWriter _saida = new StringWriter();

        public override int StatusCode { get; set; }
        public override string ContentType { get; set; }
        public override TextWriter Output { get { return _saida; } }
        public override string ApplyAppPathModifier(string virtualPath) { return virtualPath; }
        public override void Write(string s) { _saida.Write(s); }
    }
}
