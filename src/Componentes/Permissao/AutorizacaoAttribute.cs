using System.Web;
using System.Web.Mvc;
using Lansazo.AlphaBook.Componentes.Sessao;

namespace Lansazo.AlphaBook.Componentes.Permissao
{
    /// <summary>
    /// Restringe o controller ou a ação: com apenasAdministrador, só um usuário administrador
    /// (o da sessão, preenchida por BaseController.OnAuthorization) passa; os demais recebem 403.
    /// </summary>
    public class AutorizacaoAttribute : FilterAttribute, IAuthorizationFilter
    {
        public AutorizacaoAttribute(bool apenasAdministrador)
        {
            ApenasAdministrador = apenasAdministrador;
        }

        public bool ApenasAdministrador { get; private set; }

        public void OnAuthorization(AuthorizationContext filterContext)
        {
            var usuario = new SessaoSistema(filterContext.Controller.ViewData).Usuario;

            if (ApenasAdministrador && !usuario.Administrador)
                throw new HttpException(403, "Forbidden");
        }
    }
}
