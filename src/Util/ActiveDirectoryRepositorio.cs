/*
 * Looks up a domain account by SAM account name and copies its given name, surname and e-mail into
 * a UsuarioDto.
 */
using System.DirectoryServices.AccountManagement;
using System.Web;
using Lansazo.AlphaBook.Dominio.DTO;

namespace Lansazo.AlphaBook.Util
{
    public class ActiveDirectoryRepositorio
    {
        public UsuarioDto ObterUsuarioAd(string login, string dominio) {
            try
            {
                using (var principalContext = new PrincipalContext(ContextType.Domain, dominio))
                using (var userPrincipal = UserPrincipal.FindByIdentity(principalContext, IdentityType.SamAccountName, login))
                    return new UsuarioDto()
                    {
                        Nome = userPrincipal.GivenName,
                        Sobrenome = userPrincipal.Surname,
                        Email = userPrincipal.EmailAddress
                    };
            }
            catch
            {
                // Any exception, including the one from reading a null result when no account is
                // found, yields an empty UsuarioDto.
                return new UsuarioDto();
            }
        }
    }
}
