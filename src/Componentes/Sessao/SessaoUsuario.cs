/*
 * Carries the signed-in user's data for one request, kept in ViewData by SessaoSistema.
 */
namespace Lansazo.AlphaBook.Componentes.Sessao
{
    /// <summary>
    /// Dados do usuário autenticado, preenchidos a cada requisição por BaseController.OnAuthorization.
    /// </summary>
    public class SessaoUsuario
    {
        public int? Id { get; set; }
        public string Login { get; set; }
        public string Nome { get; set; }
        public string Sobrenome { get; set; }
        public string Email { get; set; }
        public long Departamento { get; set; }
        public string NomeDepartamento { get; set; }
        public int Cargo { get; set; }
        /// <summary>
        /// AutorizacaoAttribute reads this flag; an empty instance leaves it false, so admin-only
        /// actions answer 403.
        /// </summary>
        public bool Administrador { get; set; }
        public string Dominio { get; set; }
    }
}
