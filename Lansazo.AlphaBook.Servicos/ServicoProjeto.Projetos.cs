/*
 * Loads and saves a project's general data and its land data, lists the choices the project
 * screens offer (products, statuses, responsible users) and pages through three change histories.
 * SalvarDadosProjeto reads name, status and responsible before and after its insert or update
 * inside one transaction, and RegistrarHistoricos writes a history row for each field that
 * differs. ObterPermissaoAlteracao decides who may edit, and its answer is attached to the loaded
 * project and land DTOs. Every query runs on the shared Conexao, and the listing SQL is built by
 * appending the output of Ordenar and Paginar to fixed fragments.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Dapper;
using Lansazo.AlphaBook.Dominio;
using Lansazo.AlphaBook.Dominio.DTO;
using Lansazo.AlphaBook.Dominio.DTO.Projeto;
using Lansazo.AlphaBook.Dominio.Mensagens;

namespace Lansazo.AlphaBook.Servicos
{
    /// <summary>
    /// Dados do projeto, terreno, responsáveis e históricos (J11-J13).
    /// </summary>
    public partial class ServicoProjeto
    {
        /// <summary>
        /// Format with a table alias in {0}; with "u" it yields u.nome || ' ' ||
        /// coalesce(u.sobrenome, ''), so a null surname leaves a trailing space instead of turning
        /// the whole name null, as the || operator would in PostgreSQL.
        /// </summary>
        private const string NomeUsuario = "{0}.nome || ' ' || coalesce({0}.sobrenome, '')";

        /// <summary>
        /// Only departamento is an inner join, so a project without a matching department row
        /// returns nothing; the other joins are left joins, so a missing status, product,
        /// responsible or city just gives null columns. The city table is joined twice, once for
        /// the main and once for the secondary city, each bringing its own uf_id.
        /// </summary>
        private const string SelectDadosProjeto =
            @"select p.id, p.nome, p.codigo, p.status_projeto_id as StatusId, s.nome as NomeStatus, p.produto_id as ProdutoId,
                     pr.nome as NomeProduto, p.usuario_responsavel_id as UsuarioResponsavelId,
                     r.nome || ' ' || coalesce(r.sobrenome, '') as NomeResponsavel, d.nome as NomeDepartamento,
                     c.uf_id as EstadoId, p.cidade_id as CidadeId, c.nome as NomeCidade, c2.uf_id as EstadoSecundarioId,
                     p.cidade_secundaria_id as CidadeSecundariaId, c2.nome as NomeCidadeSecundaria, p.data_cadastro as DataCadastro
                from projeto p
                join departamento d on d.id = p.departamento_id
                left join status_projeto s on s.id = p.status_projeto_id
                left join produto pr on pr.id = p.produto_id
                left join usuario r on r.id = p.usuario_responsavel_id
                left join cidade c on c.id = p.cidade_id
                left join cidade c2 on c2.id = p.cidade_secundaria_id
               where p.id = @id";

        /// <summary>
        /// Returns null when the id does not exist; the permission is only computed for a found
        /// project, through separate queries outside this select.
        /// </summary>
        public DadosProjetoDTO ObterDadosProjeto(long id, int usuarioId)
        {
            var projeto = Conexao.QuerySingleOrDefault<DadosProjetoDTO>(SelectDadosProjeto, new { id });

            if (projeto != null)
                projeto.PermitidoAlteracao = ObterPermissaoAlteracao(id, usuarioId);

            return projeto;
        }

        /// <summary>
        /// O projeto como o carrossel o mostra, com os seguidores e se o usuário o favoritou.
        /// </summary>
        public ProjetoDto ObterProjeto(long projetoId, int usuarioId)
        {
            // SelectProjeto ends with a space after its last join, so the appended where clause
            // stays a separate token; usuarioId is passed only to feed the Favorito subquery.
            return Conexao.QuerySingleOrDefault<ProjetoDto>(SelectProjeto + "where p.id = @projetoId", new { projetoId, usuarioId });
        }

        /// <summary>
        /// Followers are counted per project and cast to int; Favorito is true when usuarioId is
        /// one of them. NomeOfertante comes from the contact marked principal, a scalar subquery
        /// that expects at most one such contact per project.
        /// </summary>
        internal const string SelectProjeto =
            @"select p.id, p.nome, p.codigo, s.nome as NomeStatus, c.nome as Cidade, c.uf_id as UfId,
                     coalesce(p.usuario_responsavel_id, 0) as UsuarioResponsavelId,
                     r.nome || ' ' || coalesce(r.sobrenome, '') as NomeResponsavel,
                     (select count(*)::int from projeto_seguidor ps where ps.projeto_id = p.id) as Seguidores,
                     exists (select 1 from projeto_seguidor ps where ps.projeto_id = p.id and ps.usuario_id = @usuarioId) as Favorito,
                     exists (select 1 from projeto f where f.projeto_pai_id = p.id) as PossuiProjetosFilhos,
                     c.uf_id as Estado, exists (select 1 from projeto_coordenada x where x.projeto_id = p.id) as Localizacao,
                     p.area_total as AreaTotal,
                     (select ct.nome from projeto_contato x join contato ct on ct.id = x.contato_id where x.projeto_id = p.id and x.principal) as NomeOfertante
                from projeto p
                left join status_projeto s on s.id = p.status_projeto_id
                left join cidade c on c.id = p.cidade_id
                left join usuario r on r.id = p.usuario_responsavel_id ";

        /// <summary>
        /// Projetos com o termo no nome, pelo nome (para associar ao contato).
        /// </summary>
        public IEnumerable<ProjetoDto> ListarProjetos(string termo)
        {
            // The explicit DbType.String gives the parameter a text type even when termo is null,
            // so the "@termo is null" test can be evaluated.
            var parametros = new DynamicParameters();
            parametros.Add("termo", termo, DbType.String);

            // A null term lists every project; otherwise ilike matches the term anywhere in the
            // name, ignoring case, with % and _ in the term acting as wildcards.
            return Conexao.Query<ProjetoDto>(
                "select id, nome from projeto where @termo is null or nome ilike '%' || @termo || '%' order by nome", parametros);
        }

        /// <summary>
        /// Status do departamento dado ou, com o projeto, do departamento em que o projeto está.
        /// </summary>
        public IEnumerable<StatusProjetoDto> ListarStatusProjeto(long? projetoId, long? departamentoId)
        {
            // When a project is given, its department replaces whatever departamentoId was passed.
            if (projetoId.HasValue)
                departamentoId = Conexao.ExecuteScalar<long>("select departamento_id from projeto where id = @projetoId", new { projetoId });

            return ListarStatusProjetos(null, departamentoId, null, 0, 0, 1, int.MaxValue);
        }

        public IEnumerable<Produto> ListarProdutos()
        {
            // All products, ordered by name, with only id and name filled.
            return Conexao.Query<Produto>("select id, nome from produto order by nome");
        }

        /// <summary>
        /// Inclui (Id 0) ou altera o projeto com as cidades do terreno; o novo projeto fica no
        /// departamento de quem o cria e, sem responsável escolhido, com ele como responsável. As
        /// mudanças de nome, responsável e status entram nos históricos.
        /// </summary>
        public void SalvarDadosProjeto(DadosProjeto dadosProjeto, int usuarioId, DadosTerreno dadosTerreno)
        {
            // Nome is required and Status must be selected; this check must stay before the
            // parameters are built, because Status.Id is read there.
            Validar(new[]
            {
                Obrigatorio(dadosProjeto.Nome, "Nome"),
                dadosProjeto.Status == null ? string.Format(Comum.DeveSerSelecionado, "Status") : null
            });

            // The name is trimmed before it is stored and compared in the history. A null
            // responsible is passed on as null, and the SQL decides the fallback. When
            // dadosTerreno is given, its Cidade must not be null, since its Id is read here.
            var parametros = new
            {
                dadosProjeto.Id,
                Nome = dadosProjeto.Nome.Trim(),
                dadosProjeto.Codigo,
                StatusId = dadosProjeto.Status.Id,
                ProdutoId = dadosProjeto.Produto == null ? (int?)null : dadosProjeto.Produto.Id,
                ResponsavelId = dadosProjeto.UsuarioResponsavel == null ? null : dadosProjeto.UsuarioResponsavel.Id,
                CidadeId = dadosTerreno == null ? (int?)null : dadosTerreno.Cidade.Id,
                CidadeSecundariaId = dadosTerreno == null || dadosTerreno.CidadeSecundaria == null ? (int?)null : dadosTerreno.CidadeSecundaria.Id,
                usuarioId
            };

            // The history reads, the write and the history rows share one transaction; if anything
            // throws, the using block disposes it without Commit and nothing is kept.
            using (var transacao = Conexao.BeginTransaction())
            {
                // Read before the write. For a new project (Id 0) no row exists, so an empty DTO
                // with null fields comes back and every filled field afterwards counts as a
                // change.
                var anterior = ObterValoresHistorico(dadosProjeto.Id, transacao);

                // The insert selects from usuario, so the new project takes the creator's
                // department and, by coalesce, the creator as responsible; for example, user 7
                // creating without a responsible gives responsible 7 in user 7's department. The
                // update keeps the current responsible when none is chosen. Both branches return
                // the project id through "returning id".
                var id = Conexao.ExecuteScalar<long>(dadosProjeto.Id == 0
                    ? @"insert into projeto (nome, codigo, status_projeto_id, produto_id, usuario_responsavel_id, departamento_id, cidade_id, cidade_secundaria_id)
                        select @Nome, @Codigo, @StatusId, @ProdutoId, coalesce(@ResponsavelId, @usuarioId), departamento_id, @CidadeId, @CidadeSecundariaId
                          from usuario where id = @usuarioId
                        returning id"
                    : @"update projeto set nome = @Nome, codigo = @Codigo, status_projeto_id = @StatusId, produto_id = @ProdutoId,
                               usuario_responsavel_id = coalesce(@ResponsavelId, usuario_responsavel_id),
                               cidade_id = @CidadeId, cidade_secundaria_id = @CidadeSecundariaId
                         where id = @Id
                        returning id", parametros, transacao);

                // The id from the write is used, so a new project's history is attached to the row
                // just inserted.
                RegistrarHistoricos(id, anterior, usuarioId, transacao);
                transacao.Commit();
            }
        }

        /// <summary>
        /// Nome, status e responsável do projeto (vazio quando ele ainda não existe).
        /// </summary>
        private DadosProjetoDTO ObterValoresHistorico(long projetoId, IDbTransaction transacao)
        {
            // The ?? turns an absent row into an empty DTO, so callers compare against nulls
            // instead of checking for null.
            return Conexao.QuerySingleOrDefault<DadosProjetoDTO>(
                       "select nome, status_projeto_id as StatusId, usuario_responsavel_id as UsuarioResponsavelId from projeto where id = @projetoId",
                       new { projetoId }, transacao) ?? new DadosProjetoDTO();
        }

        /// <summary>
        /// Registra nos históricos o nome, o responsável e o status que mudaram desde os valores
        /// anteriores.
        /// </summary>
        private void RegistrarHistoricos(long projetoId, DadosProjetoDTO anterior, int usuarioId, IDbTransaction transacao)
        {
            // Values are read back after the write instead of taken from the input, so what the
            // coalesce calls stored is what gets recorded. For user 7 creating a project named "A"
            // with status 2 and no responsible, the previous values are all null and three rows
            // are written: name "A", responsible 7, status 2.
            var atual = ObterValoresHistorico(projetoId, transacao);
            var parametros = new { projetoId, atual.Nome, atual.UsuarioResponsavelId, atual.StatusId, usuarioId };

            // An ordinal string comparison, so a change only in letter case still makes a new name
            // history row.
            if (atual.Nome != anterior.Nome)
                Conexao.Execute("insert into projeto_historico_nome (projeto_id, nome, usuario_id) values (@projetoId, @Nome, @usuarioId)",
                                parametros, transacao);

            if (atual.UsuarioResponsavelId != anterior.UsuarioResponsavelId)
                Conexao.Execute(@"insert into projeto_historico_responsavel (projeto_id, usuario_responsavel_id, usuario_id)
                                  values (@projetoId, @UsuarioResponsavelId, @usuarioId)", parametros, transacao);

            if (atual.StatusId != anterior.StatusId)
                Conexao.Execute(@"insert into projeto_historico_status (projeto_id, status_projeto_id, usuario_id)
                                  values (@projetoId, @StatusId, @usuarioId)", parametros, transacao);
        }

        /// <summary>
        /// Altera o projeto quem é administrador, o responsável por ele ou um superior do responsável.
        /// </summary>
        public bool ObterPermissaoAlteracao(long projetoId, int usuarioId)
        {
            // The checks run in order and stop at the first true one: responsible equal to the
            // user, then the administrador flag, then SuperiorDe. SuperiorDe is only called when
            // the project has a responsible, and a null responsible never equals usuarioId.
            var responsavelId = ObterIdResponsavelProjeto(projetoId);

            return responsavelId == usuarioId
                   || Conexao.ExecuteScalar<bool>("select exists (select 1 from usuario where id = @usuarioId and administrador)", new { usuarioId })
                   || (responsavelId.HasValue && SuperiorDe(responsavelId.Value, usuarioId));
        }

        public int? ObterIdResponsavelProjeto(long projetoId)
        {
            // Null when the project has no responsible.
            return Conexao.ExecuteScalar<int?>("select usuario_responsavel_id from projeto where id = @projetoId", new { projetoId });
        }

        #region Terreno

        public DadosTerrenoDto ObterDadosTerreno(long projetoId, int usuarioId, long departamentoId)
        {
            // The state names come from joining uf to each city; p.id fills both Id and ProjetoId,
            // and the polygon colour is the colour of the project's status.
            var terreno = Conexao.QuerySingleOrDefault<DadosTerrenoDto>(
                @"select p.id, p.id as ProjetoId, p.cep, p.logradouro, p.numero, p.complemento, p.bairro,
                         c.uf_id as EstadoId, u.nome as Estado, p.cidade_id as CidadeId, c.nome as Cidade,
                         c2.uf_id as EstadoSecundarioId, u2.nome as EstadoSecundario, p.cidade_secundaria_id as CidadeSecundariaId,
                         c2.nome as CidadeSecundaria, p.matricula_unificada as MatriculaUnificada, p.area_total as AreaTotal,
                         p.area_poligono as AreaPoligono, p.codigo as ProjetoCodigo, p.nome as ProjetoNome, s.cor as CorPoligono
                    from projeto p
                    left join status_projeto s on s.id = p.status_projeto_id
                    left join cidade c on c.id = p.cidade_id
                    left join uf u on u.id = c.uf_id
                    left join cidade c2 on c2.id = p.cidade_secundaria_id
                    left join uf u2 on u2.id = c2.uf_id
                   where p.id = @projetoId", new { projetoId });

            if (terreno != null)
            {
                // Registries are listed by id, and each save deletes and reinserts them in the
                // order of the submitted list.
                terreno.Matriculas = Conexao.Query<Matricula>(
                    "select numero, cartorio, area from projeto_matricula where projeto_id = @projetoId order by id", new { projetoId }).ToArray();
                terreno.PermitidoAlteracao = ObterPermissaoAlteracao(projetoId, usuarioId);
            }

            return terreno;
        }

        /// <summary>
        /// Grava o terreno e as suas matrículas (cada uma com número; as linhas em branco do
        /// formulário ficam de fora). As coordenadas do polígono só são trocadas quando vêm (a tela
        /// do terreno não as carrega).
        /// </summary>
        public void SalvarDadosTerreno(DadosTerreno dadosTerreno, long projetoId)
        {
            // A row is kept if it has a number, a registry office or an area; fully blank rows are
            // dropped. For example, with one blank row, one with only the office and one complete
            // row, two are kept, and the office-only row then fails the number check.
            var matriculas = (dadosTerreno.Matriculas ?? new Matricula[0])
                .Where(m => !string.IsNullOrWhiteSpace(m.Numero) || !string.IsNullOrWhiteSpace(m.Cartorio) || m.Area.HasValue).ToList();

            // Distinct collapses the repeated required-number message into a single one when
            // several rows lack a number.
            Validar(matriculas.Select(m => Obrigatorio(m.Numero, "Número da matrícula")).Distinct());

            var parametros = new
            {
                projetoId,
                dadosTerreno.Cep,
                dadosTerreno.Logradouro,
                dadosTerreno.Numero,
                dadosTerreno.Complemento,
                dadosTerreno.Bairro,
                CidadeId = dadosTerreno.Cidade == null ? (int?)null : dadosTerreno.Cidade.Id,
                CidadeSecundariaId = dadosTerreno.CidadeSecundaria == null ? (int?)null : dadosTerreno.CidadeSecundaria.Id,
                dadosTerreno.MatriculaUnificada,
                dadosTerreno.AreaTotal,
                dadosTerreno.AreaPoligono
            };

            using (var transacao = Conexao.BeginTransaction())
            {
                // Every land column is overwritten, so a city missing from the form is stored as
                // null.
                Conexao.Execute(@"update projeto set cep = @Cep, logradouro = @Logradouro, numero = @Numero, complemento = @Complemento,
                                         bairro = @Bairro, cidade_id = @CidadeId, cidade_secundaria_id = @CidadeSecundariaId,
                                         matricula_unificada = @MatriculaUnificada, area_total = @AreaTotal, area_poligono = @AreaPoligono
                                   where id = @projetoId", parametros, transacao);

                // Delete-then-insert replaces the whole set. Dapper runs the insert once for each
                // element of the sequence, so an empty list leaves the project with no registries.
                Conexao.Execute("delete from projeto_matricula where projeto_id = @projetoId", parametros, transacao);
                Conexao.Execute("insert into projeto_matricula (projeto_id, numero, cartorio, area) values (@projetoId, @Numero, @Cartorio, @Area)",
                                matriculas.Select(m => new { projetoId, m.Numero, m.Cartorio, m.Area }), transacao);

                // A null or empty coordinate list leaves the stored polygon untouched; only a
                // non-empty list replaces it.
                if (dadosTerreno.CoordenadaTerreno != null && dadosTerreno.CoordenadaTerreno.Count > 0)
                    GravarCoordenadas(projetoId, dadosTerreno.CoordenadaTerreno, transacao);

                transacao.Commit();
            }
        }

        #endregion

        #region Responsáveis e históricos

        /// <summary>
        /// Usuários ativos do departamento cujo nome contém o termo, a partir da linha dada (a lista
        /// carrega mais ao rolar).
        /// </summary>
        public IEnumerable<UsuarioDto> ListarUsuariosResponsaveis(long departamentoId, int numeroLinha, string termo)
        {
            // The term is trimmed and wrapped in %, so a null or blank term matches every active
            // user. numeroLinha is the offset and TamanhoPaginaPadrao the page size, so
            // numeroLinha 20 skips the first twenty users. The inner joins leave out users without
            // a cargo or department.
            return Conexao.Query<UsuarioDto>(
                @"select u.id, u.login, u.nome, u.sobrenome, u.email, c.nome as Cargo, d.nome as Departamento
                    from usuario u
                    join cargo c on c.id = u.cargo_id
                    join departamento d on d.id = u.departamento_id
                   where u.departamento_id = @departamentoId and not u.inativo
                     and (u.nome || ' ' || coalesce(u.sobrenome, '')) ilike @termo
                   order by u.nome, u.sobrenome
                  offset @numeroLinha limit @limite",
                new { departamentoId, numeroLinha, termo = "%" + (termo ?? "").Trim() + "%", limite = TamanhoPaginaPadrao });
        }

        /// <summary>
        /// Each of the three histories passes ListarHistorico its value expression and its table
        /// with alias h; the responsible and status histories left join their lookup table, so rows
        /// whose user or status no longer exists still appear, with a null value.
        /// </summary>
        public IEnumerable<HistoricoProjetoDto> ObterHistoricoNome(long projetoId, int ordenacao, int tipo, int pagina)
        {
            return ListarHistorico("h.nome", "projeto_historico_nome h", projetoId, ordenacao, tipo, pagina);
        }

        public IEnumerable<HistoricoProjetoDto> ObterHistoricoResponsavel(long projetoId, int ordenacao, int tipo, int pagina)
        {
            return ListarHistorico(string.Format(NomeUsuario, "r"),
                                   "projeto_historico_responsavel h left join usuario r on r.id = h.usuario_responsavel_id",
                                   projetoId, ordenacao, tipo, pagina);
        }

        public IEnumerable<HistoricoProjetoDto> ObterHistoricoStatus(long projetoId, int ordenacao, int tipo, int pagina)
        {
            return ListarHistorico("s.nome", "projeto_historico_status h left join status_projeto s on s.id = h.status_projeto_id",
                                   projetoId, ordenacao, tipo, pagina);
        }

        /// <summary>
        /// Um histórico do projeto, paginado. Ordenação: 0 data, 1 valor, 2 quem alterou.
        /// </summary>
        private IEnumerable<HistoricoProjetoDto> ListarHistorico(string valor, string tabela, long projetoId, int ordenacao, int tipo, int pagina)
        {
            var parametros = new DynamicParameters(new { projetoId });
            // The name of the user who made the change, built from alias u, which the query joins
            // on h.usuario_id.
            var usuario = string.Format(NomeUsuario, "u");

            // {0} is the value expression, {1} that user's name and {2} the history table with its
            // joins. The same expressions are passed to Ordenar as sort columns 1 and 2. h.id is
            // appended after Ordenar's output as a final tie-breaker, so rows with equal sort
            // values keep one order from page to page.
            var sql = string.Format("select {0} as Valor, {1} as NomeUsuario, h.data from {2} join usuario u on u.id = h.usuario_id where h.projeto_id = @projetoId",
                                    valor, usuario, tabela)
                      + Ordenar(ordenacao, tipo, "h.data", valor, usuario) + ", h.id"
                      + Paginar(parametros, pagina, null);

            return Conexao.Query<HistoricoProjetoDto>(sql, parametros);
        }

        #endregion
    }
}
