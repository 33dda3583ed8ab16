/*
 * Reads and writes project appointments (compromisso rows) with Dapper over the inherited Conexao,
 * in PostgreSQL SQL. Every read goes through Consultar, which appends a where clause to
 * SelectCompromisso and binds the three status texts that the Situacao expression needs.
 * SalvarCompromisso validates, then writes the row and replaces its invitees in one transaction.
 * The reminder is one notificacao row per compromisso_id, kept by InserirOuAtualizarNotificacao,
 * moved by AssumirCompromisso and removed by ExcluirNotificacao.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Dapper;
using Lansazo.AlphaBook.Dominio;
using Lansazo.AlphaBook.Dominio.DTO;
using Lansazo.AlphaBook.Dominio.Mensagens;
using Lansazo.AlphaBook.Servicos.Contratos;

namespace Lansazo.AlphaBook.Servicos
{
    /// <summary>
    /// Agenda dos projetos (J30): compromissos, seus convidados e o lembrete de cada um (uma
    /// notificação do responsável). O site também o serve por SOAP (ServicoAgenda.svc).
    /// </summary>
    public class ServicoAgenda : ServicoBase, IServicoAgenda
    {
        /// <summary>
        /// A situação do compromisso agora, pelas descrições de StatusCompromisso (parâmetros
        /// @concluido, @pendente e @agendado).
        /// </summary>
        private const string Situacao = "(case when c.concluido then @concluido when c.data_termino < localtimestamp then @pendente else @agendado end)";

        /// <summary>
        /// Inner joins drop any appointment whose project or responsible user row does not exist. A
        /// null status_projeto_id reads back as 0, which SalvarCompromisso turns into null on
        /// insert. Since || with null yields null, coalesce keeps the name; a user Ana with no
        /// surname reads as 'Ana ' with a trailing space. The text ends in a space so the filter
        /// can be appended directly.
        /// </summary>
        private const string SelectCompromisso =
            @"select c.id, c.assunto, c.mensagem as ComentariosGerais, c.data_inicio as DataInicio, c.data_termino as DataTermino,
                     c.dia_todo as DiaTodo, c.concluido, c.lembrete, " + Situacao + @" as StatusDescricao, c.id_exchange as IdExchange,
                     c.projeto_id as ProjetoId, p.nome as NomeProjeto, coalesce(c.status_projeto_id, 0) as StatusProjetoId,
                     c.usuario_responsavel_id as ResponsavelId, r.nome || ' ' || coalesce(r.sobrenome, '') as NomeResponsavel,
                     c.usuario_autor_id as UsuarioAutorId, c.contato_id as ContatoId, c.cep, c.logradouro, c.numero, c.complemento,
                     c.bairro, c.cidade_id as CidadeId, c.local as Cidade, c.uf
                from compromisso c
                join projeto p on p.id = c.projeto_id
                join usuario r on r.id = c.usuario_responsavel_id ";

        /// <summary>
        /// The filter must start with where or be empty, as it follows the joins; every query built
        /// on SelectCompromisso needs the three status parameters added here, which go into the
        /// caller's parametros.
        /// </summary>
        private IEnumerable<CompromissoDto> Consultar(string filtro, DynamicParameters parametros)
        {
            // Descriptions, not enum names, are bound, so StatusDescricao is display text and
            // ListarCompromissos converts its names before comparing. Evaluated at query time:
            // concluded wins; otherwise an appointment ended before localtimestamp is pending, a
            // later one scheduled.
            parametros.Add("concluido", StatusCompromisso.Concluido.GetDescription());
            parametros.Add("pendente", StatusCompromisso.Pendente.GetDescription());
            parametros.Add("agendado", StatusCompromisso.Agendado.GetDescription());
            return Conexao.Query<CompromissoDto>(SelectCompromisso + filtro, parametros);
        }

        /// <summary>
        /// Compromissos do usuário (dele ou em que é convidado; sem usuário, todos), do projeto e
        /// do contato dados, que tocam o período, com o texto no assunto ou nos comentários, nas
        /// situações dadas (nomes de StatusCompromisso separados por vírgula) e entre os ids
        /// dados; ordenados pelo início (0), assunto (1) ou projeto (2).
        /// </summary>
        public IEnumerable<CompromissoDto> ListarCompromissos(int ordenacao, int tipo, int pagina, int? usuarioId, long? idProjeto, int? tamanhoPagina, string status,
                                                              DateTime? dataInicio, DateTime? dataFim, string texto, long? idContato, string idsCompromissos)
        {
            // Each comma-separated name is trimmed and parsed case-sensitively as a
            // StatusCompromisso, so 'Pendente, Concluido' gives two descriptions; an unknown name
            // or an empty item, as in 'Pendente,', throws ArgumentException.
            var situacoes = status == null ? null : status.Split(',')
                .Select(s => ((StatusCompromisso)Enum.Parse(typeof(StatusCompromisso), s.Trim())).GetDescription()).ToArray();
            // int.Parse accepts surrounding spaces, so '3, 5' gives [3, 5]; non-numeric text
            // throws FormatException.
            var ids = idsCompromissos == null ? null : idsCompromissos.Split(',').Select(int.Parse).ToArray();

            // Null filters stay null, and the SQL casts each one so the database can type a null
            // parameter; @texto has no cast in the SQL, so its type is set here.
            var parametros = new DynamicParameters(new { usuarioId, idProjeto, dataInicio, dataFim, idContato, situacoes, ids });
            parametros.Add("texto", texto, DbType.String);

            // A user matches as responsible or as invitee. The period test is an overlap with
            // dataFim inclusive: for 10 to 12 March it keeps appointments ending at or after 10
            // March 00:00 and starting before 13 March 00:00. % and _ in texto act as ilike
            // wildcards. c.id after the sort column fixes the order of ties between pages.
            return Consultar(
                @"where (@usuarioId::int is null or c.usuario_responsavel_id = @usuarioId
                         or exists (select 1 from compromisso_convidado x where x.compromisso_id = c.id and x.usuario_id = @usuarioId))
                    and (@idProjeto::bigint is null or c.projeto_id = @idProjeto)
                    and (@idContato::bigint is null or c.contato_id = @idContato)
                    and (@dataInicio::timestamp is null or c.data_termino >= @dataInicio)
                    and (@dataFim::timestamp is null or c.data_inicio < @dataFim::timestamp + interval '1 day')
                    and (@texto is null or (c.assunto || ' ' || coalesce(c.mensagem, '')) ilike '%' || @texto || '%')
                    and (@situacoes::text[] is null or " + Situacao + @" = any(@situacoes))
                    and (@ids::int[] is null or c.id = any(@ids))" +
                Ordenar(ordenacao, tipo, "c.data_inicio", "c.assunto", "p.nome") + ", c.id" + Paginar(parametros, pagina, tamanhoPagina),
                parametros).ToList();
        }

        /// <summary>
        /// O compromisso com os seus convidados.
        /// </summary>
        public CompromissoDto ObterCompromisso(int idCompromisso)
        {
            // SingleOrDefault yields null for an unknown id; Validar gets the not-found message
            // before the invitees are loaded.
            var compromisso = Consultar("where c.id = @idCompromisso", new DynamicParameters(new { idCompromisso })).SingleOrDefault();

            Validar(new[] { compromisso == null ? string.Format(Comum.NaoEncontrado, "Compromisso") : null });

            // Appends a join to ServicoUsuario.SelectUsuarioDto, which must expose the alias u;
            // with no invitees the list is empty, not null.
            compromisso.Convidados = Conexao.Query<UsuarioDto>(ServicoUsuario.SelectUsuarioDto +
                "join compromisso_convidado x on x.usuario_id = u.id where x.compromisso_id = @idCompromisso order by u.nome, u.sobrenome",
                new { idCompromisso }).ToList();
            return compromisso;
        }

        /// <summary>
        /// Grava o compromisso do projeto (assunto, início e término obrigatórios; o término não
        /// antes do início) com os seus convidados e devolve o id. Um compromisso novo é do usuário
        /// que o grava, no departamento e no status de projeto dados.
        /// </summary>
        public int SalvarCompromisso(Compromisso compromisso, long idDepartamento, long idProjeto, long idStatusProjeto)
        {
            // default(DateTime) stands for a date left empty.
            var inicio = compromisso.DataInicio != default(DateTime);
            var termino = compromisso.DataTermino != default(DateTime);

            // All messages go in one array, null meaning no problem, so one call reports every
            // error; the order check needs both dates and lets an end equal to the start pass.
            Validar(new[]
            {
                Obrigatorio(compromisso.Assunto, "Assunto"),
                idProjeto == 0 ? string.Format(Comum.DeveSerSelecionado, "Projeto") : null,
                inicio ? null : string.Format(Comum.DeveSerPreenchida, "data de início"),
                termino ? null : string.Format(Comum.DeveSerPreenchida, "data de término"),
                inicio && termino && compromisso.DataTermino < compromisso.DataInicio ? Agenda.DataTerminoAnteriorInicio : null
            });

            // Lembrete is stored as its int value; idStatusProjeto 0, a null Contato and a blank
            // Uf become null. compromisso.Usuario must not be null: its Id is both author and
            // responsible on insert.
            var parametros = new
            {
                compromisso.Id, compromisso.Assunto, compromisso.Local, compromisso.Mensagem, compromisso.DataInicio, compromisso.DataTermino,
                compromisso.DiaTodo, compromisso.Concluido, lembrete = (int)compromisso.Lembrete, compromisso.DataLembrete, compromisso.IdExchange,
                idProjeto, idStatusProjeto = idStatusProjeto == 0 ? (long?)null : idStatusProjeto, idDepartamento, usuarioId = compromisso.Usuario.Id,
                contatoId = compromisso.Contato == null ? (long?)null : compromisso.Contato.Id, compromisso.Cep, compromisso.Logradouro,
                compromisso.Numero, compromisso.Complemento, compromisso.Bairro, compromisso.CidadeId, uf = string.IsNullOrWhiteSpace(compromisso.Uf) ? null : compromisso.Uf
            };

            // If any statement throws, disposing the uncommitted transaction keeps neither the row
            // nor the invitee change; each command gets transacao to run inside it.
            using (var transacao = Conexao.BeginTransaction())
            {
                // Id above 0 updates, otherwise inserts. The update leaves project, status,
                // department, author and responsible untouched, so those arguments only take
                // effect on insert.
                var id = compromisso.Id > 0
                    ? Conexao.ExecuteScalar<int>(
                        @"update compromisso set assunto = @Assunto, local = @Local, mensagem = @Mensagem, data_inicio = @DataInicio, data_termino = @DataTermino,
                                 dia_todo = @DiaTodo, concluido = @Concluido, lembrete = @lembrete, data_lembrete = @DataLembrete, id_exchange = @IdExchange,
                                 contato_id = @contatoId, cep = @Cep, logradouro = @Logradouro, numero = @Numero, complemento = @Complemento,
                                 bairro = @Bairro, cidade_id = @CidadeId, uf = @uf
                           where id = @Id returning id", parametros, transacao)
                    : Conexao.ExecuteScalar<int>(
                        @"insert into compromisso (assunto, local, mensagem, data_inicio, data_termino, dia_todo, concluido, lembrete, data_lembrete, id_exchange,
                                                   projeto_id, status_projeto_id, departamento_id, usuario_autor_id, usuario_responsavel_id, contato_id,
                                                   cep, logradouro, numero, complemento, bairro, cidade_id, uf)
                          values (@Assunto, @Local, @Mensagem, @DataInicio, @DataTermino, @DiaTodo, @Concluido, @lembrete, @DataLembrete, @IdExchange,
                                  @idProjeto, @idStatusProjeto, @idDepartamento, @usuarioId, @usuarioId, @contatoId,
                                  @Cep, @Logradouro, @Numero, @Complemento, @Bairro, @CidadeId, @uf)
                          returning id", parametros, transacao);

                // A null list counts as empty, and only distinct positive ids remain: [5, null, 5,
                // 0, 7] gives [5, 7].
                var convidados = (compromisso.Convidados ?? Enumerable.Empty<Usuario>()).Select(u => u.Id.GetValueOrDefault()).Where(u => u > 0).Distinct().ToArray();
                // Replaces the set rather than merging: an empty array inserts nothing, so saving
                // with no invitees clears them all.
                Conexao.Execute(@"delete from compromisso_convidado where compromisso_id = @id;
                                  insert into compromisso_convidado (compromisso_id, usuario_id) select @id, unnest(@convidados)",
                                new { id, convidados }, transacao);

                transacao.Commit();
                return id;
            }
        }

        /// <summary>
        /// O usuário dado passa a ser o responsável pelo compromisso e pelo lembrete dele.
        /// </summary>
        public void AssumirCompromisso(Compromisso compromisso, int idUsuario, string emailNovoUsuario)
        {
            // Both statements run in one command, so the reminder notification moves with the
            // responsible user; only compromisso.Id is read from the argument.
            Conexao.Execute(@"update compromisso set usuario_responsavel_id = @idUsuario where id = @Id;
                              update notificacao set usuario_id = @idUsuario where compromisso_id = @Id",
                            new { compromisso.Id, idUsuario });
        }

        /// <summary>
        /// Exclui o compromisso com os convidados e o lembrete.
        /// </summary>
        public void ExcluirCompromisso(int idCompromisso, string email)
        {
            // An unknown id affects no row and raises no error.
            Conexao.Execute("delete from compromisso where id = @idCompromisso", new { idCompromisso });
        }

        /// <summary>
        /// Grava o lembrete do compromisso: uma notificação do responsável, que aparece em
        /// DataLembrete; se o momento muda, ela volta a não lida.
        /// </summary>
        public void InserirOuAtualizarNotificacao(Compromisso compromisso)
        {
            var parametros = new { compromisso.Id, compromisso.DataLembrete };

            // The old reminder's notificacao_usuario rows are deleted first, while its stored date
            // still differs from DataLembrete; after the upsert the dates would match and nothing
            // would go. on conflict needs compromisso_id unique in notificacao, and a nonexistent
            // appointment inserts nothing.
            Conexao.Execute(@"delete from notificacao_usuario nu using notificacao n
                               where n.id = nu.notificacao_id and n.compromisso_id = @Id and n.data <> @DataLembrete;
                              insert into notificacao (usuario_id, compromisso_id, data)
                              select usuario_responsavel_id, id, @DataLembrete from compromisso where id = @Id
                                  on conflict (compromisso_id) do update set usuario_id = excluded.usuario_id, data = excluded.data",
                            parametros);
        }

        public void ExcluirNotificacao(Compromisso compromisso)
        {
            Conexao.Execute("delete from notificacao where compromisso_id = @Id", new { compromisso.Id });
        }

        /// <summary>
        /// Usuários ativos que podem ser convidados, pelo nome.
        /// </summary>
        public IEnumerable<UsuarioDto> ListarConvidados(string termo)
        {
            // ToList materialises the list before the using disposes the ServicoUsuario.
            using (var usuarios = new ServicoUsuario())
                return usuarios.ListarPorNome(termo, null).ToList();
        }
    }
}
