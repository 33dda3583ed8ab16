// Stand-in for System.DirectoryServices.AccountManagement (Active Directory is not here): a
// PrincipalContext names a domain, and UserPrincipal.FindByIdentity finds the login in the
// directory data file diretorio.txt beside this assembly (a line: DOMINIO;login;nome;sobrenome;e-mail).
using System.IO;
using System.Linq;

namespace System.DirectoryServices.AccountManagement
{
    /// <summary>
    /// Looks users up in a semicolon-separated text file instead of a directory server: the context
    /// only carries a domain name, and FindByIdentity returns the first line whose domain and login
    /// fields both match case-insensitively, or null.
    /// </summary>
    public enum ContextType
    {
        Machine,
        Domain,
        ApplicationDirectory
    }

    public enum IdentityType
    {
        SamAccountName,
        Name,
        UserPrincipalName,
        DistinguishedName,
        Sid,
        Guid
    }

    public class PrincipalContext : IDisposable
    {
        public PrincipalContext(ContextType contextType, string name)
        {
            ContextType = contextType;
            Name = name;
        }

        public ContextType ContextType { get; private set; }

        public string Name { get; private set; }

        public void Dispose() { }
    }

    public class UserPrincipal : IDisposable
    {
        public const string ArquivoDiretorio = "diretorio.txt";

        public string SamAccountName { get; private set; }
        public string GivenName { get; private set; }
        public string Surname { get; private set; }
        public string EmailAddress { get; private set; }

        /// <summary>
        /// Só a busca por SamAccountName é atendida; um login que não está no domínio dá null.
        /// </summary>
        public static UserPrincipal FindByIdentity(PrincipalContext context, IdentityType identityType, string identityValue)
        {
            // The library also resolves the other identity types; this stub throws for them.
            if (identityType != IdentityType.SamAccountName)
                throw new NotSupportedException(identityType.ToString());

            return File.ReadAllLines(CaminhoDiretorio())
                       .Where(l => l.Trim().Length > 0 && !l.StartsWith("#"))
                       .Select(l => l.Split(';'))
                       .Where(c => string.Equals(c[0], context.Name, StringComparison.OrdinalIgnoreCase)
                                   && string.Equals(c[1], identityValue, StringComparison.OrdinalIgnoreCase))
                       .Select(c => new UserPrincipal { SamAccountName = c[1], GivenName = c[2], Surname = c[3], EmailAddress = c[4] })
                       .FirstOrDefault();
        }

        private static string CaminhoDiretorio()
        {
            var pasta = Path.GetDirectoryName(new Uri(typeof(UserPrincipal).Assembly.CodeBase).LocalPath);
            var candidatos = new[]
            {
                Path.Combine(pasta, ArquivoDiretorio),
                Path.Combine(AppDomain.CurrentDomain.BaseDirectory, ArquivoDiretorio),
                Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "bin", ArquivoDiretorio)
            };

            return candidatos.FirstOrDefault(File.Exists) ?? candidatos[0];
        }

        public void Dispose() { }
    }
}
