using Dapper;

namespace Lansazo.AlphaBook.Servicos
{
    /// <summary>
    /// Página inicial: acesso ao projeto e a cidade do clima (J02, J03).
    /// </summary>
    public partial class ServicoProjeto
    {
        /// <summary>
        /// O usuário (@usuarioId) vê o projeto p quando é do departamento dele, quando é o
        /// responsável ou quando o segue.
        /// </summary>
        internal const string ProjetoVisivel =
            @"(p.departamento_id = (select departamento_id from usuario where id = @usuarioId)
               or p.usuario_responsavel_id = @usuarioId
               or exists (select 1 from projeto_seguidor ps where ps.projeto_id = p.id and ps.usuario_id = @usuarioId))";

        public bool UsuarioPermissaoProjeto(long projetoId, int usuarioId)
        {
            return Conexao.ExecuteScalar<bool>("select exists (select 1 from projeto p where p.id = @projetoId and " + ProjetoVisivel + ")",
                                               new { projetoId, usuarioId });
        }

        /// <summary>
        /// O nome da cidade base do usuário; null se ele não tem uma.
        /// </summary>
        public string ObterCidadeBaseUsuario(int usuarioId)
        {
            return Conexao.QueryFirstOrDefault<string>(
                "select c.nome from usuario u join cidade c on c.id = u.cidade_base_id where u.id = @usuarioId", new { usuarioId });
        }
    }
}
