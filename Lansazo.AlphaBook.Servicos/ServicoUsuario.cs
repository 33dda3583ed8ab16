using System.Collections.Generic;
using System.Linq;
using Dapper;
using Lansazo.AlphaBook.Dominio;
using Lansazo.AlphaBook.Dominio.DTO;
using Lansazo.AlphaBook.Servicos.Contratos;

namespace Lansazo.AlphaBook.Servicos
{
    public class ServicoUsuario : ServicoBase, IServicoUsuario
    {
        private const string SelectUsuario =
            @"select u.id, u.login, u.nome, u.sobrenome, u.email, u.administrador,
                     c.id, c.nome, dc.id, dc.nome, d.id, d.nome
                from usuario u
                join cargo c on c.id = u.cargo_id
                join departamento dc on dc.id = c.departamento_id
                join departamento d on d.id = u.departamento_id ";

        private IEnumerable<Usuario> Consultar(string filtro, object parametros)
        {
            return Conexao.Query<Usuario, Cargo, Departamento, Departamento, Usuario>(SelectUsuario + filtro,
                (usuario, cargo, departamentoCargo, departamento) =>
                {
                    cargo.Departamento = departamentoCargo;
                    usuario.Cargo = cargo;
                    usuario.Departamento = departamento;
                    return usuario;
                }, parametros);
        }

        /// <summary>
        /// O login pode vir como "DOMINIO\login"; só a parte do login é procurada, entre os usuários ativos.
        /// </summary>
        public AcessoSistema ValidarAcessoAoSistema(string login)
        {
            if (string.IsNullOrWhiteSpace(login))
                return new AcessoSistema { PossuiAcesso = false };

            var nome = login.Substring(login.LastIndexOf('\\') + 1).Trim();
            var usuario = Consultar("where lower(u.login) = lower(@nome) and not u.inativo", new { nome }).FirstOrDefault();

            return new AcessoSistema { PossuiAcesso = usuario != null, Usuario = usuario };
        }
    
        /// <summary>
        /// O usuário tem a permissão quando o perfil dele (departamento e indicador de
        /// administrador) tem a ação na funcionalidade da seção (tabela autorizacao).
        /// </summary>
        public bool UsuarioPossuiPermissao(int usuarioId, Secao secao, Funcionalidade funcionalidade, Acao acao, long? idProjeto = null, int? idCompromisso = null,
                                           long? idProtocolo = null, long? idPost = null, long? idContato = null, long? idArquivo = null)
        {
            return Conexao.ExecuteScalar<bool>(
                @"select exists (select 1 from usuario u
                                   join autorizacao a on a.departamento_id = u.departamento_id and a.administrador = u.administrador
                                  where u.id = @usuarioId and not u.inativo and a.secao = @secao and a.funcionalidade = @funcionalidade and a.acao = @acao)",
                new { usuarioId, secao = (int)secao, funcionalidade = (int)funcionalidade, acao = (int)acao });
        }
    
        public IEnumerable<UsuarioDto> ListarUsuarios(long? usuarioId, long? departamentoId, long? cargoId, bool? ativo, string termo, int? ordenacao, int? tipo, int pagina, int tamanhoPagina)
        {
            throw new System.NotImplementedException();
        }

        public IEnumerable<UsuarioDto> ListarUsuariosFilhos(int usuarioId, long departamentoId)
        {
            throw new System.NotImplementedException();
        }

        public IEnumerable<UsuarioDto> ListarSuperiores(long departamentoId, int cargoId)
        {
            throw new System.NotImplementedException();
        }

        public void SalvarUsuario(Usuario usuario)
        {
            throw new System.NotImplementedException();
        }
    }
}
