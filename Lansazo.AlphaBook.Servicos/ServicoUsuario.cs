using System.Collections.Generic;
using System.Linq;
using Dapper;
using Lansazo.AlphaBook.Dominio;
using Lansazo.AlphaBook.Dominio.DTO;
using Lansazo.AlphaBook.Dominio.Mensagens;
using Lansazo.AlphaBook.Servicos.Contratos;

namespace Lansazo.AlphaBook.Servicos
{
    public partial class ServicoUsuario : ServicoBase, IServicoUsuario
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
    
        internal const string SelectUsuarioDto =
            @"select u.id, u.login, u.nome, u.sobrenome, u.email, u.dominio, u.funcao, u.administrador, u.inativo,
                     u.cargo_id as IdCargo, c.nome as Cargo, u.departamento_id as DepartamentoId, d.nome as Departamento,
                     u.coordenador_id as IdUsuarioSuperior, s.nome || ' ' || coalesce(s.sobrenome, '') as NomeUsuarioSuperior
                from usuario u
                join cargo c on c.id = u.cargo_id
                join departamento d on d.id = u.departamento_id
                left join usuario s on s.id = u.coordenador_id ";

        /// <summary>
        /// Usuários pelos filtros dados (nulos não filtram); termo procura no nome, sobrenome, login e e-mail.
        /// </summary>
        public IEnumerable<UsuarioDto> ListarUsuarios(long? usuarioId, long? departamentoId, long? cargoId, bool? ativo, string termo, int? ordenacao, int? tipo, int pagina, int tamanhoPagina)
        {
            var parametros = new DynamicParameters(new { usuarioId, departamentoId, cargoId, ativo, termo = "%" + (termo ?? "").Trim() + "%" });

            var sql = SelectUsuarioDto +
                @"where (@usuarioId::bigint is null or u.id = @usuarioId)
                    and (@departamentoId::bigint is null or u.departamento_id = @departamentoId)
                    and (@cargoId::bigint is null or u.cargo_id = @cargoId)
                    and (@ativo::boolean is null or u.inativo <> @ativo)
                    and (u.nome || ' ' || coalesce(u.sobrenome, '') || ' ' || u.login || ' ' || coalesce(u.email, '')) ilike @termo" +
                Ordenar(ordenacao, tipo, "u.nome", "u.login", "d.nome", "c.nome") +
                Paginar(parametros, pagina, tamanhoPagina);

            return Conexao.Query<UsuarioDto>(sql, parametros);
        }

        /// <summary>
        /// Os usuários abaixo deste no departamento: os que o têm como superior, e os abaixo desses.
        /// </summary>
        public IEnumerable<UsuarioDto> ListarUsuariosFilhos(int usuarioId, long departamentoId)
        {
            return Conexao.Query<UsuarioDto>(
                @"with recursive filhos as (
                      select id from usuario where coordenador_id = @usuarioId and departamento_id = @departamentoId
                      union
                      select u.id from usuario u join filhos f on u.coordenador_id = f.id where u.departamento_id = @departamentoId)" +
                SelectUsuarioDto + "where u.id in (select id from filhos) order by u.nome",
                new { usuarioId, departamentoId });
        }

        /// <summary>
        /// Superiores possíveis para o cargo no departamento: os usuários ativos do departamento
        /// cujo cargo tem nível acima (número menor).
        /// </summary>
        public IEnumerable<UsuarioDto> ListarSuperiores(long departamentoId, int cargoId)
        {
            return Conexao.Query<UsuarioDto>(SelectUsuarioDto +
                @"where u.departamento_id = @departamentoId and not u.inativo
                    and c.nivel < (select nivel from cargo where id = @cargoId)
                  order by u.nome",
                new { departamentoId, cargoId });
        }

        /// <summary>
        /// Inclui (Id 0) ou altera o usuário. Se ele muda de departamento, os que o tinham como
        /// superior ficam sem superior.
        /// </summary>
        public void SalvarUsuario(Usuario usuario)
        {
            Validar(new[]
            {
                Obrigatorio(usuario.Login, "Login"),
                Obrigatorio(usuario.Nome, "Nome"),
                usuario.Departamento == null || usuario.Departamento.Id == 0 ? string.Format(Comum.DeveSerSelecionado, "Departamento") : null,
                usuario.Cargo == null || usuario.Cargo.Id == 0 ? string.Format(Comum.DeveSerSelecionado, "Cargo") : null
            });

            Validar(new[]
            {
                Conexao.ExecuteScalar<bool>("select exists (select 1 from usuario where lower(login) = lower(@Login) and id <> @id)",
                                            new { usuario.Login, id = usuario.Id ?? 0 })
                    ? string.Format(Comum.JaCadastrado, "login " + usuario.Login) : null
            });

            var parametros = new
            {
                id = usuario.Id ?? 0,
                usuario.Login,
                usuario.Nome,
                usuario.Sobrenome,
                usuario.Email,
                usuario.Administrador,
                usuario.Inativo,
                usuario.DataInativacao,
                usuario.Dominio,
                usuario.Funcao,
                cargoId = usuario.Cargo.Id,
                departamentoId = usuario.Departamento.Id,
                coordenadorId = usuario.Coordenador == null ? null : usuario.Coordenador.Id
            };

            using (var transacao = Conexao.BeginTransaction())
            {
                if (parametros.id == 0)
                {
                    Conexao.Execute(
                        @"insert into usuario (login, nome, sobrenome, email, administrador, inativo, data_inativacao, dominio, funcao, cargo_id, departamento_id, coordenador_id)
                          values (@Login, @Nome, @Sobrenome, @Email, @Administrador, @Inativo, @DataInativacao, @Dominio, @Funcao, @cargoId, @departamentoId, @coordenadorId)",
                        parametros, transacao);
                }
                else
                {
                    if (usuario.DepartamentoAnteriorId.HasValue && usuario.DepartamentoAnteriorId != usuario.Departamento.Id)
                        Conexao.Execute("update usuario set coordenador_id = null where coordenador_id = @id", parametros, transacao);

                    Conexao.Execute(
                        @"update usuario set login = @Login, nome = @Nome, sobrenome = @Sobrenome, email = @Email, administrador = @Administrador,
                                 inativo = @Inativo, data_inativacao = case when @Inativo then coalesce(data_inativacao, @DataInativacao) end,
                                 dominio = @Dominio, funcao = @Funcao, cargo_id = @cargoId, departamento_id = @departamentoId, coordenador_id = @coordenadorId
                           where id = @id", parametros, transacao);
                }

                transacao.Commit();
            }
        }

        /// <summary>
        /// Dados de um usuário; com departamentoId, só se ele for desse departamento.
        /// </summary>
        public UsuarioDto ObterUsuario(int usuarioId, long? departamentoId = null)
        {
            return Conexao.QueryFirstOrDefault<UsuarioDto>(SelectUsuarioDto +
                "where u.id = @usuarioId and (@departamentoId::bigint is null or u.departamento_id = @departamentoId)", new { usuarioId, departamentoId });
        }

        public Departamento ObterDepartamento(int usuarioId)
        {
            return Conexao.QuerySingleOrDefault<Departamento>(
                "select d.id, d.nome from usuario u join departamento d on d.id = u.departamento_id where u.id = @usuarioId", new { usuarioId });
        }

        /// <summary>
        /// Verdadeiro quando superiorId é superior (direto ou acima) de usuarioId.
        /// </summary>
        public bool UsuarioEhSuperior(int usuarioId, int superiorId)
        {
            return SuperiorDe(usuarioId, superiorId);
        }

        /// <summary>
        /// Projetos do carrossel da página inicial, pelos filtros da busca (J02).
        /// </summary>
        public IEnumerable<ProjetoDto> ListarProjetos(int usuarioId, string nome, string uf, string status, int tipoFiltro)
        {
            throw new System.NotImplementedException();
        }

        /// <summary>
        /// Links da página inicial (J02).
        /// </summary>
        public IEnumerable<LinkDto> ListarLinks()
        {
            throw new System.NotImplementedException();
        }

        /// <summary>
        /// Usuários ativos cujo nome (com o sobrenome) contém o termo; com departamentoId, só os
        /// desse departamento.
        /// </summary>
        public IEnumerable<UsuarioDto> ListarPorNome(string termo, long? departamentoId)
        {
            return Conexao.Query<UsuarioDto>(SelectUsuarioDto +
                @"where not u.inativo and (@departamentoId::bigint is null or u.departamento_id = @departamentoId)
                    and (u.nome || ' ' || coalesce(u.sobrenome, '')) ilike @termo
                  order by u.nome, u.sobrenome", new { termo = "%" + (termo ?? "").Trim() + "%", departamentoId });
        }
    }
}
