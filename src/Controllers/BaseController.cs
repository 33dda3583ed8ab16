/*
 * Resolves the Windows logon of each request against the user service and rejects a user without
 * access with HTTP 403. For a user with access, it copies the returned user data into a lazily
 * created session object that derived controllers read through Sessao. OnAuthorization fills
 * Sessao.Usuario before the base authorization runs, so every action of a derived controller sees
 * the user already loaded.
 */
using Lansazo.AlphaBook.Componentes.Sessao;
using Lansazo.AlphaBook.Dominio.DTO;
using Lansazo.AlphaBook.Servicos.Contratos;
using System;
using System.Web;
using System.Web.Configuration;
using System.Web.Mvc;
using System.Web.Security;

namespace Lansazo.AlphaBook.Controllers
{
    public abstract class BaseController : Controller
    {
        /// <summary>
        /// Created on the first read of Sessao; the same instance serves the rest of this
        /// controller's lifetime.
        /// </summary>
        private SessaoSistema _sessao;

        public SessaoSistema Sessao
        {
            get
            {
                if (null == _sessao)
                {
                    // The session object is built over this controller's ViewData.
                    _sessao = new SessaoSistema(ViewData);
                }

                return _sessao;
            }
        }

        protected override void OnAuthorization(AuthorizationContext filterContext)
        {
            // Retorna o usuario do dominio
            String usuario = filterContext.RequestContext.HttpContext.Request.ServerVariables["LOGON_USER"];

            AcessoSistema acesso = null;

            // The value must be exactly "true"; the logon is then replaced by the UserTest
            // setting, and everything below runs as that configured user.
            if (WebConfigurationManager.AppSettings["StaticUserTestDebug"] == "true")
            {
                usuario = WebConfigurationManager.AppSettings["UserTest"];
            }

            // The client is disposed as soon as the call returns; only the AcessoSistema result is
            // kept.
            using (var proxy = new Resource.Services.Client<IServicoUsuario>())
            {
                acesso = proxy.Proxy.ValidarAcessoAoSistema(usuario);
            }

            // A denied user stops here, so no session field is written and base.OnAuthorization is
            // never reached.
            if (!acesso.PossuiAcesso)
            {
                throw new HttpException(403, "Forbidden"); 
            }

            Sessao.Usuario.Id = acesso.Usuario.Id;
            Sessao.Usuario.Login = acesso.Usuario.Login;
            Sessao.Usuario.Nome = acesso.Usuario.Nome;
            Sessao.Usuario.Sobrenome = acesso.Usuario.Sobrenome;
            Sessao.Usuario.Email = acesso.Usuario.Email;
            // Departamento holds the department id reached through the user's Cargo, while
            // NomeDepartamento below comes from the user's own Departamento object.
            Sessao.Usuario.Departamento = acesso.Usuario.Cargo.Departamento.Id;
            Sessao.Usuario.Administrador = acesso.Usuario.Administrador;
            Sessao.Usuario.Cargo = acesso.Usuario.Cargo.Id;
            Sessao.Usuario.NomeDepartamento = acesso.Usuario.Departamento.Nome;
            //Dominio retorna no formato "DOMINIO\ID". Pegando aqui apenas a parte do dominio.
            Sessao.Usuario.Dominio = usuario.Split('\\')[0];
            base.OnAuthorization(filterContext);
        }
    }  
}
