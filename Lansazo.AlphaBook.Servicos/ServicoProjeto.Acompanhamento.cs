/*
 * Handles the follow-up data of a project: followers, counters, recommendations, phases (projects
 * whose projeto_pai_id points to the project), cost centers, handovers between departments, and
 * the main contact. SalvarFaseProjeto and SalvarPassagem use the same sequence inside one
 * transaction. ObterValoresHistorico reads the project's values before the write, the write runs,
 * then RegistrarHistoricos gets the earlier values and the transaction is committed. Input checks
 * are passed to Validar as message arrays where null means the check passed. Lists that page build
 * a DynamicParameters set that is shared by Paginar and the query.
 */
using System.Collections.Generic;
using System.Linq;
using Dapper;
using Lansazo.AlphaBook.Dominio;
using Lansazo.AlphaBook.Dominio.DTO;
using Lansazo.AlphaBook.Dominio.DTO.Projeto;
using Lansazo.AlphaBook.Dominio.Mensagens;

namespace Lansazo.AlphaBook.Servicos
{
    /// <summary>
    /// Seguidores, contadores e indicações; fases e centros de custo; passagem; contato principal
    /// (J14-J17).
    /// </summary>
    public partial class ServicoProjeto
    {
        #region Seguidores, contadores e indicações

        public IEnumerable<UsuarioDto> ListarSeguidores(long projetoId)
        {
            // The inner joins to usuario and departamento leave out any follower whose user row or
            // department row is missing.
            return Conexao.Query<UsuarioDto>(
                @"select u.id, u.login, u.nome, u.sobrenome, u.email, d.nome as Departamento
                    from projeto_seguidor s
                    join usuario u on u.id = s.usuario_id
                    join departamento d on d.id = u.departamento_id
                   where s.projeto_id = @projetoId
                   order by u.nome, u.sobrenome", new { projetoId });
        }

        public void IncluirFavorito(long projetoId, int usuarioId)
        {
            // "on conflict do nothing" turns a clash with an existing row on a unique key into a
            // no-op instead of an error.
            Conexao.Execute("insert into projeto_seguidor (projeto_id, usuario_id) values (@projetoId, @usuarioId) on conflict do nothing",
                            new { projetoId, usuarioId });
        }

        public void RemoverFavorito(long projetoId, int usuarioId)
        {
            // Removing a pair that doesn't exist deletes nothing and raises no error.
            Conexao.Execute("delete from projeto_seguidor where projeto_id = @projetoId and usuario_id = @usuarioId", new { projetoId, usuarioId });
        }

        /// <summary>
        /// One count query per counter type. Fases counts child projects. A TipoContador value that
        /// has no entry here is rejected by ObterContador.
        /// </summary>
        private static readonly Dictionary<TipoContador, string> SqlContadores = new Dictionary<TipoContador, string>
        {
            { TipoContador.Seguidores, "select count(*) from projeto_seguidor where projeto_id = @projetoId" },
            { TipoContador.Contatos, "select count(*) from projeto_contato where projeto_id = @projetoId" },
            { TipoContador.Fases, "select count(*) from projeto where projeto_pai_id = @projetoId" },
            { TipoContador.CentrosCusto, "select count(*) from centro_custo where projeto_id = @projetoId" }
        };

        public ContadorDto ObterContador(long projetoId, TipoContador contador, int usuarioId, long departamentoId)
        {
            // The key is checked before the dictionary is indexed, so an unknown contador goes to
            // Validar with the not-found message instead of reaching the indexer.
            Validar(new[] { SqlContadores.ContainsKey(contador) ? null : string.Format(Comum.NaoEncontrado, "Contador") });

            return new ContadorDto
            {
                ProjetoId = projetoId,
                Contador = contador,
                Quantidade = Conexao.ExecuteScalar<int>(SqlContadores[contador], new { projetoId })
            };
        }

        /// <summary>
        /// Registra a indicação do projeto a cada usuário escolhido (os sem id ficam de fora).
        /// </summary>
        public void IndicarProjeto(IndicacaoProjeto indicacao)
        {
            // A null list is treated as empty, and users with Id 0 or less are dropped. For
            // example, ids [0, 5, 7] become [5, 7].
            var usuarios = (indicacao.Usuarios ?? Enumerable.Empty<Usuario>()).Where(u => u.Id > 0).ToList();

            Validar(new[] { usuarios.Count == 0 ? string.Format(Comum.DeveSerSelecionado, "Usuários") : null });

            // Dapper runs the insert once for each item in the sequence, so each chosen user gets
            // a row that links the project, the sender and the recipient.
            Conexao.Execute(@"insert into projeto_indicacao (projeto_id, usuario_id, usuario_indicado_id)
                              values (@projetoId, @usuarioId, @indicadoId)",
                            usuarios.Select(u => new { projetoId = indicacao.Projeto.Id, usuarioId = indicacao.Usuario.Id, indicadoId = u.Id }));
        }

        #endregion

        #region Fases e centros de custo

        /// <summary>
        /// The left joins keep phases that have no responsible user or no status. coalesce on
        /// sobrenome stops a null surname from making the whole concatenated name null in
        /// PostgreSQL.
        /// </summary>
        private const string SelectFase =
            @"select f.id, f.projeto_pai_id as ProjetoPaiId, f.nome, f.codigo, f.usuario_responsavel_id as UsuarioResponsavelId,
                     r.nome || ' ' || coalesce(r.sobrenome, '') as NomeResponsavel, s.nome as NomeStatus, f.data_cadastro as DataCadastro
                from projeto f
                left join usuario r on r.id = f.usuario_responsavel_id
                left join status_projeto s on s.id = f.status_projeto_id
               where f.projeto_pai_id = @projetoId";

        public IEnumerable<FaseProjetoDto> ListarProjetosFilhos(long projetoId)
        {
            return Conexao.Query<FaseProjetoDto>(SelectFase + " order by f.nome", new { projetoId });
        }

        /// <summary>
        /// Fases do projeto, paginadas. Ordenação: 0 nome, 1 código, 2 responsável, 3 cadastro.
        /// </summary>
        public IEnumerable<FaseProjetoDto> ListarFasesProjeto(long projetoId, int ordenacao, int tipo, int pagina)
        {
            // The set is seeded with projetoId and then handed to Paginar and to the query, so
            // both work on one parameter set.
            var parametros = new DynamicParameters(new { projetoId });

            // The column list is in the same order as the documented sort codes 0 to 3.
            return Conexao.Query<FaseProjetoDto>(
                SelectFase + Ordenar(ordenacao, tipo, "f.nome", "f.codigo", "r.nome", "f.data_cadastro") + Paginar(parametros, pagina, null),
                parametros);
        }

        /// <summary>
        /// Inclui ou altera a fase (um projeto filho). A nova fase fica no departamento dado, com o
        /// status, o produto e as cidades do projeto pai e, sem responsável escolhido, com quem a
        /// cria como responsável.
        /// </summary>
        public void SalvarFaseProjeto(DadosProjeto fase, long departamentoId, int usuarioId)
        {
            Validar(new[] { Obrigatorio(fase.Nome, "Nome") });

            // ResponsavelId is null when no user was chosen; the SQL coalesces it. fase.ProjetoPai
            // is dereferenced, so it has to be set.
            var parametros = new
            {
                fase.Id,
                Nome = fase.Nome.Trim(),
                fase.Codigo,
                ProjetoPaiId = fase.ProjetoPai.Id,
                ResponsavelId = fase.UsuarioResponsavel == null ? null : fase.UsuarioResponsavel.Id,
                departamentoId,
                usuarioId
            };

            // Reading the earlier values, writing and recording history share this transaction.
            // Leaving the using block without Commit rolls everything back.
            using (var transacao = Conexao.BeginTransaction())
            {
                var anterior = ObterValoresHistorico(fase.Id, transacao);

                // The insert copies status, product and both cities from the parent through
                // insert…select, so a missing parent inserts nothing and gives null. The update
                // only matches a phase of the given parent, and it keeps the current responsible
                // user when none was chosen.
                var id = Conexao.ExecuteScalar<long?>(fase.Id == 0
                    ? @"insert into projeto (nome, codigo, status_projeto_id, produto_id, usuario_responsavel_id, departamento_id, projeto_pai_id, cidade_id, cidade_secundaria_id)
                        select @Nome, @Codigo, status_projeto_id, produto_id, coalesce(@ResponsavelId, @usuarioId), @departamentoId, id, cidade_id, cidade_secundaria_id
                          from projeto where id = @ProjetoPaiId
                        returning id"
                    : @"update projeto set nome = @Nome, codigo = @Codigo, usuario_responsavel_id = coalesce(@ResponsavelId, usuario_responsavel_id)
                         where id = @Id and projeto_pai_id = @ProjetoPaiId
                        returning id", parametros, transacao);

                // A null id means the parent or the phase was not found. The check comes before
                // id.Value is read.
                Validar(new[] { id.HasValue ? null : string.Format(Comum.NaoEncontrado, "Projeto") });

                // The returned id is used, so a new phase's history is recorded under the id it
                // was just given.
                RegistrarHistoricos(id.Value, anterior, usuarioId, transacao);
                transacao.Commit();
            }
        }

        private const string SelectCentroCusto =
            @"select id, codigo, ordem, data_criacao as DataCriacao, codigo_empresa as CodigoEmpresa, razao_social as RazaoSocial,
                     cnpj, contrato_social as ContratoSocial, observacoes, ativo
                from centro_custo ";

        public CentroCusto ObterCentroCusto(long id)
        {
            return Conexao.QuerySingleOrDefault<CentroCusto>(SelectCentroCusto + "where id = @id", new { id });
        }

        public IEnumerable<CentroCusto> ListarCentrosCusto(long projetoId)
        {
            // Cost centers are sorted by ordem first and then by codigo.
            return Conexao.Query<CentroCusto>(SelectCentroCusto + "where projeto_id = @projetoId order by ordem, codigo", new { projetoId });
        }

        public void SalvarCentroCusto(CentroCusto centroCusto, int usuarioId, long projetoId)
        {
            Validar(new[] { Obrigatorio(centroCusto.Codigo, "Código") });

            var parametros = new
            {
                centroCusto.Id,
                Codigo = centroCusto.Codigo.Trim(),
                centroCusto.Ordem,
                centroCusto.DataCriacao,
                centroCusto.CodigoEmpresa,
                centroCusto.RazaoSocial,
                centroCusto.CNPJ,
                centroCusto.ContratoSocial,
                centroCusto.Observacoes,
                centroCusto.Ativo,
                usuarioId,
                projetoId
            };

            // Id 0 inserts. The update's "projeto_id = @projetoId" stops a cost center of another
            // project from being changed. usuario_id is set to whoever saved the cost center last.
            if (centroCusto.Id == 0)
                Conexao.Execute(@"insert into centro_custo (projeto_id, codigo, ordem, data_criacao, codigo_empresa, razao_social, cnpj,
                                                            contrato_social, observacoes, ativo, usuario_id)
                                  values (@projetoId, @Codigo, @Ordem, @DataCriacao, @CodigoEmpresa, @RazaoSocial, @CNPJ,
                                          @ContratoSocial, @Observacoes, @Ativo, @usuarioId)", parametros);
            else
                Conexao.Execute(@"update centro_custo set codigo = @Codigo, ordem = @Ordem, data_criacao = @DataCriacao, codigo_empresa = @CodigoEmpresa,
                                         razao_social = @RazaoSocial, cnpj = @CNPJ, contrato_social = @ContratoSocial, observacoes = @Observacoes,
                                         ativo = @Ativo, usuario_id = @usuarioId
                                   where id = @Id and projeto_id = @projetoId", parametros);
        }

        #endregion

        #region Passagem

        /// <summary>
        /// The inner joins leave out any handover whose departments or user can no longer be found.
        /// </summary>
        private const string SelectPassagem =
            @"select p.id, o.nome as DepartamentoOrigem, d.nome as DepartamentoDestino, u.nome || ' ' || coalesce(u.sobrenome, '') as NomeUsuario,
                     p.data_inclusao as Data, p.consideracao, p.pendencia
                from passagem p
                join departamento o on o.id = p.departamento_origem_id
                join departamento d on d.id = p.departamento_destino_id
                join usuario u on u.id = p.usuario_id
               where p.projeto_id = @projetoId ";

        /// <summary>
        /// As passagens que trouxeram o projeto ao departamento em que ele está, a mais nova primeiro.
        /// </summary>
        public IEnumerable<ConsideracaoPassagemDto> ListarDadosPassagem(long projetoId)
        {
            // The subquery reads the project's current department, so only handovers into that
            // department are listed.
            return Conexao.Query<ConsideracaoPassagemDto>(
                SelectPassagem + "and p.departamento_destino_id = (select departamento_id from projeto where id = @projetoId) order by p.id desc",
                new { projetoId });
        }

        public IEnumerable<ConsideracaoPassagemDto> ListarPassagemProjeto(long projetoId, int pagina, int tamanhoPagina)
        {
            var parametros = new DynamicParameters(new { projetoId });
            return Conexao.Query<ConsideracaoPassagemDto>(SelectPassagem + "order by p.id desc" + Paginar(parametros, pagina, tamanhoPagina), parametros);
        }

        /// <summary>
        /// Passa o projeto do departamento em que está para outro: ele fica sem responsável até o
        /// departamento de destino atribuir um (o histórico de responsáveis registra).
        /// </summary>
        public void SalvarPassagem(Passagem passagem, int usuarioId)
        {
            // A missing destination or a destination without a department gives 0, which the
            // validation below reports as not selected.
            var destinoId = passagem.Destino == null || passagem.Destino.Departamento == null ? 0 : passagem.Destino.Departamento.Id;
            var parametros = new { projetoId = passagem.Projeto.Id, destinoId, passagem.Consideracao, passagem.Pendencia, passagem.DataInclusao, usuarioId };
            // origemId is null when the project doesn't exist.
            var origemId = Conexao.ExecuteScalar<long?>("select departamento_id from projeto where id = @projetoId", parametros);

            // Example: with origin 3 and destination 3 the same-department message is raised. With
            // destination 0 only the not-selected message is raised, because the same-department
            // test needs a non-zero destination.
            Validar(new[]
            {
                origemId.HasValue ? null : string.Format(Comum.NaoEncontrado, "Projeto"),
                destinoId == 0 ? string.Format(Comum.DeveSerSelecionado, "Departamento") : null,
                destinoId != 0 && destinoId == origemId ? Comum.PassagemMesmoDepartamento : null,
                Obrigatorio(passagem.Consideracao, "Considerações")
            });

            using (var transacao = Conexao.BeginTransaction())
            {
                // The earlier values are read before the department and the responsible user
                // change, so RegistrarHistoricos can see both changes.
                var anterior = ObterValoresHistorico(passagem.Projeto.Id, transacao);

                // The insert runs first because its select reads the current departamento_id as
                // the origin. Running the update first would record the destination as the origin
                // too.
                Conexao.Execute(@"insert into passagem (projeto_id, departamento_origem_id, departamento_destino_id, usuario_id, data_inclusao, consideracao, pendencia)
                                  select id, departamento_id, @destinoId, @usuarioId, @DataInclusao, @Consideracao, @Pendencia from projeto where id = @projetoId;
                                  update projeto set departamento_id = @destinoId, usuario_responsavel_id = null where id = @projetoId",
                                parametros, transacao);

                RegistrarHistoricos(passagem.Projeto.Id, anterior, usuarioId, transacao);
                transacao.Commit();
            }
        }

        #endregion

        /// <summary>
        /// Marca o contato como o principal do projeto (os outros deixam de ser); ele precisa estar
        /// associado ao projeto.
        /// </summary>
        public void SalvarContatoPrincipal(long contatoId, long projetoId)
        {
            // The association is checked first, so an unlinked contact gets the not-found message.
            var associado = Conexao.ExecuteScalar<bool>(
                "select exists (select 1 from projeto_contato where projeto_id = @projetoId and contato_id = @contatoId)", new { projetoId, contatoId });

            Validar(new[] { associado ? null : string.Format(Comum.NaoEncontrado, "Contato do projeto") });

            // One statement sets the flag for every contact of the project. With contacts 4 and 9
            // and contatoId 9, contact 9 gets true and contact 4 gets false.
            Conexao.Execute("update projeto_contato set principal = (contato_id = @contatoId) where projeto_id = @projetoId", new { projetoId, contatoId });
        }
    }
}
