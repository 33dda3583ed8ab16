/*
 * Stores and reads a project's contract with its advances, its meeting minutes with their privacy
 * rules, documentation-request e-mails and per-use financial figures, and exports the financial
 * figures as a spreadsheet. Each save drops blank rows from the input list, builds a list of
 * validation messages with null for each rule that holds, and does its writes in one transaction.
 * Child rows (advances, financial uses) are replaced wholesale: the parent row is upserted with
 * returning id, then its children are deleted and inserted again. List queries use Dapper
 * multi-mapping, where each column named id starts the next mapped object.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Dapper;
using Lansazo.AlphaBook.Dominio;
using Lansazo.AlphaBook.Dominio.DTO;
using Lansazo.AlphaBook.Dominio.DTO.Projeto;
using Lansazo.AlphaBook.Dominio.Mensagens;

namespace Lansazo.AlphaBook.Servicos
{
    /// <summary>
    /// Projetos, parte 2 (J18-J21): contrato, atas, cobrança de documentação e dados financeiros;
    /// a linha do tempo (J22) está em ServicoProjeto.LinhaTempo.cs.
    /// </summary>
    public partial class ServicoProjeto
    {
        #region Contrato

        public InformacaoContrato ObterInformacoesContrato(long projetoId)
        {
            // QuerySingleOrDefault expects at most one contract per project, which the on conflict
            // (projeto_id) upsert in SalvarInformacoesContrato also relies on.
            var contrato = Conexao.QuerySingleOrDefault<InformacaoContrato>(
                "select id, data_assinatura as DataAssinatura, particularidades from contrato where projeto_id = @projetoId", new { projetoId });

            // Advances are loaded only when a contract exists; without one the method returns
            // null, not an empty contract.
            if (contrato != null)
                contrato.Adiantamentos = ListarAdiantamentosContrato(projetoId).ToList();

            return contrato;
        }

        public ParticularidadeAdiantamento[] ListarAdiantamentosContrato(long projetoId)
        {
            // The join through contrato lets callers pass the project id only; ordering by id
            // after date keeps advances on the same date in a fixed order.
            return Conexao.Query<ParticularidadeAdiantamento>(
                @"select a.id, a.data, a.valor, a.descricao
                    from contrato_adiantamento a
                    join contrato c on c.id = a.contrato_id
                   where c.projeto_id = @projetoId
                   order by a.data, a.id", new { projetoId }).ToArray();
        }

        /// <summary>
        /// Grava o contrato do projeto (um por projeto) e troca os adiantamentos pelos dados: as
        /// linhas em branco ficam de fora e cada adiantamento precisa de data e valor.
        /// </summary>
        public long SalvarInformacoesContrato(InformacaoContrato informacaoContrato, long projetoId)
        {
            // A row is kept if any of date, value or description is set: a row with only a
            // description is kept and then fails on the missing date and value, while a fully
            // empty row is dropped silently.
            var adiantamentos = (informacaoContrato.Adiantamentos ?? new List<ParticularidadeAdiantamento>())
                .Where(a => a.Data.HasValue || a.Valor.HasValue || !string.IsNullOrWhiteSpace(a.Descricao)).ToList();

            // Distinct merges the same message from several rows, so three advances without a date
            // produce a single date message.
            Validar(adiantamentos.SelectMany(a => new[]
            {
                a.Data.HasValue ? null : string.Format(Comum.DeveSerPreenchida, "data do adiantamento"),
                a.Valor.HasValue ? null : string.Format(Comum.DeveSerPreenchido, "Valor do adiantamento")
            }).Distinct());

            using (var transacao = Conexao.BeginTransaction())
            {
                // The insert selects from projeto, so for an unknown project nothing is inserted,
                // returning yields no row and ExecuteScalar gives null; on conflict updates the
                // existing contract and returning still gives its id, so the id stays the same
                // across saves.
                var id = Conexao.ExecuteScalar<long?>(
                    @"insert into contrato (projeto_id, data_assinatura, particularidades)
                      select id, @DataAssinatura, @Particularidades from projeto where id = @projetoId
                      on conflict (projeto_id) do update set data_assinatura = excluded.data_assinatura, particularidades = excluded.particularidades
                      returning id",
                    new { projetoId, informacaoContrato.DataAssinatura, informacaoContrato.Particularidades }, transacao);

                // If this leaves the method by an exception, the using block disposes the
                // transaction without Commit.
                Validar(new[] { id.HasValue ? null : string.Format(Comum.NaoEncontrado, "Projeto") });

                // Advance ids from the input are ignored; every save rewrites the whole list.
                Conexao.Execute("delete from contrato_adiantamento where contrato_id = @id", new { id }, transacao);
                // Dapper runs the insert once per element, so an empty list leaves the contract
                // with no advances.
                Conexao.Execute("insert into contrato_adiantamento (contrato_id, data, valor, descricao) values (@id, @Data, @Valor, @Descricao)",
                                adiantamentos.Select(a => new { id, a.Data, a.Valor, a.Descricao }), transacao);

                transacao.Commit();
                // id.Value depends on the check above having stopped a null id.
                return id.Value;
            }
        }

        #endregion

        #region Atas de reunião

        /// <summary>
        /// Column order drives the multi-mapping: privacidade_id is aliased Id so the Privacidade
        /// object starts there, and the second id column starts the Departamento; the left join
        /// keeps minutes that have no department.
        /// </summary>
        private const string SelectAtaReuniao =
            @"select a.id, a.titulo, a.data, a.participantes, a.conteudo, a.privacidade_id as Id, pv.nome, d.id, d.nome
                from ata_reuniao a
                join privacidade pv on pv.id = a.privacidade_id
                left join departamento d on d.id = a.departamento_privacidade_id ";

        /// <summary>
        /// The given SQL is appended after the trailing space of the select, so it must begin with
        /// a where or order clause.
        /// </summary>
        private IEnumerable<AtaReuniao> ConsultarAtas(string sql, object parametros)
        {
            return Conexao.Query<AtaReuniao, Privacidade, Departamento, AtaReuniao>(SelectAtaReuniao + sql, (ata, privacidade, departamento) =>
            {
                ata.Privacidade = privacidade;
                ata.DepartamentoPrivacidade = departamento;
                return ata;
            }, parametros);
        }

        /// <summary>
        /// A ata com a privacidade e, quando dirigida a usuários, os nomes deles.
        /// </summary>
        public AtaReuniao ObterAtaReuniao(long id)
        {
            // SingleOrDefault gives null for an unknown id.
            var ata = ConsultarAtas("where a.id = @id", new { id }).SingleOrDefault();

            Validar(new[] { ata == null ? string.Format(Comum.NaoEncontrado, "Ata de reunião") : null });

            // The next lines use ata, so they assume Validar does not return when given a non-null
            // message.
            ata.UsuariosEspecificos = Conexao.Query<Usuario>(
                @"select u.id, trim(u.nome || ' ' || coalesce(u.sobrenome, '')) as Nome
                    from ata_reuniao_usuario x join usuario u on u.id = x.usuario_id
                   where x.ata_reuniao_id = @id order by u.nome", new { id }).ToList();

            return ata;
        }

        /// <summary>
        /// As atas do projeto que o usuário vê (as suas, as públicas, as do seu departamento e as
        /// dirigidas a ele), da mais recente para a mais antiga.
        /// </summary>
        public IEnumerable<AtaReuniao> ListarAtasReunioes(long projetoId, int usuarioId, long departamentoId, int pagina, int tamanhoPagina)
        {
            // DynamicParameters is used so Paginar can receive the same parameter object the query
            // later uses.
            var parametros = new DynamicParameters(new { projetoId, usuarioId, departamentoId });

            return ConsultarAtas(
                @"where a.projeto_id = @projetoId
                    and (a.usuario_id = @usuarioId or a.privacidade_id = 1
                         or (a.privacidade_id = 3 and a.departamento_privacidade_id = @departamentoId)
                         or (a.privacidade_id = 5 and exists (select 1 from ata_reuniao_usuario x where x.ata_reuniao_id = a.id and x.usuario_id = @usuarioId)))
                  order by a.data desc, a.id desc" + Paginar(parametros, pagina, tamanhoPagina), parametros).ToList();
        }

        /// <summary>
        /// Inclui a ata (com o departamento ou os usuários que a privacidade pede) ou altera o
        /// título, a data, os participantes, o conteúdo e a privacidade dela. Participantes em
        /// branco ficam de fora.
        /// </summary>
        public void SalvarAtaReuniao(AtaReuniao ataReuniao, long projetoId)
        {
            // A missing privacy and a privacy with Id 0 both fail the selection check below.
            var privacidadeId = ataReuniao.Privacidade == null ? null : ataReuniao.Privacidade.Id;
            // Null or non-positive user ids are dropped (u.Id > 0 is false for null), and Distinct
            // avoids duplicate link rows.
            var usuarios = (ataReuniao.UsuariosEspecificos ?? Enumerable.Empty<Usuario>()).Where(u => u.Id > 0).Select(u => u.Id.Value).Distinct().ToArray();
            // An Id of 0 marks a new minute.
            var inclusao = ataReuniao.Id == 0;

            Validar(new[]
            {
                Obrigatorio(ataReuniao.Titulo, "Título"),
                privacidadeId.GetValueOrDefault() == 0 ? string.Format(Comum.DeveSerSelecionado, "Privacidade") : null,
                inclusao && privacidadeId == (int)EPrivacidade.PrivadoDeToda && (ataReuniao.DepartamentoPrivacidade == null || ataReuniao.DepartamentoPrivacidade.Id == 0)
                    ? string.Format(Comum.DeveSerSelecionado, "Departamento") : null,
                inclusao && privacidadeId == (int)EPrivacidade.UsuariosEspecificos && usuarios.Length == 0
                    ? string.Format(Comum.DeveSerSelecionado, "Usuários") : null
            });

            // Participants are trimmed and blanks removed, so { " A ", "" } is stored as { "A" }.
            var parametros = new
            {
                ataReuniao.Id,
                projetoId,
                Titulo = ataReuniao.Titulo.Trim(),
                ataReuniao.Data,
                Participantes = (ataReuniao.Participantes ?? Enumerable.Empty<string>()).Where(p => !string.IsNullOrWhiteSpace(p)).Select(p => p.Trim()).ToArray(),
                ataReuniao.Conteudo,
                UsuarioId = ataReuniao.Usuario.Id,
                privacidadeId,
                DepartamentoId = privacidadeId == (int)EPrivacidade.PrivadoDeToda ? ataReuniao.DepartamentoPrivacidade.Id : (long?)null
            };

            if (!inclusao)
            {
                // A single statement, so no transaction; changing the privacy on edit keeps the
                // earlier department and user links.
                var alteradas = Conexao.Execute(@"update ata_reuniao set titulo = @Titulo, data = @Data, participantes = @Participantes, conteudo = @Conteudo,
                                                         privacidade_id = @privacidadeId
                                                   where id = @Id and projeto_id = @projetoId", parametros);

                // Zero rows means the id does not exist or belongs to another project.
                Validar(new[] { alteradas == 0 ? string.Format(Comum.NaoEncontrado, "Ata de reunião") : null });
                return;
            }

            using (var transacao = Conexao.BeginTransaction())
            {
                // The returned id is needed for the user link rows.
                var id = Conexao.ExecuteScalar<long>(
                    @"insert into ata_reuniao (projeto_id, titulo, data, participantes, conteudo, usuario_id, privacidade_id, departamento_privacidade_id)
                      values (@projetoId, @Titulo, @Data, @Participantes, @Conteudo, @UsuarioId, @privacidadeId, @DepartamentoId)
                      returning id", parametros, transacao);

                // Link rows are written only for specific-users privacy.
                if (privacidadeId == (int)EPrivacidade.UsuariosEspecificos)
                    Conexao.Execute("insert into ata_reuniao_usuario (ata_reuniao_id, usuario_id) values (@id, @usuarioId)",
                                    usuarios.Select(usuarioId => new { id, usuarioId }), transacao);

                transacao.Commit();
            }
        }

        #endregion

        #region Cobrança de documentação

        /// <summary>
        /// {0} takes the project name.
        /// </summary>
        private const string AssuntoCobrancaDocumentacao = "AlphaBook: documentação do projeto {0}";

        /// <summary>
        /// O e-mail de cobrança de documentação a editar: vai para o responsável pelo projeto (o
        /// nome dele em Nome), com o assunto já preenchido.
        /// </summary>
        public EmailDto ObterInformacoesCobrancaDocumentacao(long projetoId)
        {
            // The Assunto column carries the project name until it is formatted below; the left
            // join keeps projects without a responsible user, and Nome is then null because
            // concatenating a null name yields null.
            var email = Conexao.QuerySingleOrDefault<EmailDto>(
                @"select p.id as IdProjeto, p.nome as Assunto, trim(r.nome || ' ' || coalesce(r.sobrenome, '')) as Nome
                    from projeto p left join usuario r on r.id = p.usuario_responsavel_id
                   where p.id = @projetoId", new { projetoId });

            Validar(new[] { email == null ? string.Format(Comum.NaoEncontrado, "Projeto") : null });

            // The project name becomes part of the subject, replacing the raw name in Assunto.
            email.Assunto = string.Format(AssuntoCobrancaDocumentacao, email.Assunto);
            return email;
        }

        /// <summary>
        /// Guarda o e-mail de cobrança para o responsável pelo projeto e devolve o id dele.
        /// </summary>
        public int SalvarCobrancaDocumentacao(EmailDto email, long projetoId, int usuarioId)
        {
            // The inner join yields null when the project is missing or has no responsible user,
            // which the check below reports the same way as an empty e-mail.
            var destinatario = Conexao.ExecuteScalar<string>(
                "select r.email from projeto p join usuario r on r.id = p.usuario_responsavel_id where p.id = @projetoId", new { projetoId });

            Validar(new[]
            {
                Obrigatorio(email.Descricao, "Mensagem"),
                string.IsNullOrWhiteSpace(destinatario) ? string.Format(Comum.NaoEncontrado, "E-mail do responsável pelo projeto") : null
            });

            // Stored through this service's connection; the returned int is the e-mail's id.
            return ServicoEmail.Gravar(Conexao, destinatario, email.Assunto, email.Descricao, projetoId, usuarioId);
        }

        #endregion

        #region Dados financeiros

        private const string MensagemUsoRepetido = "O mesmo uso não pode estar em duas linhas.";

        /// <summary>
        /// Os dados financeiros do projeto por uso; null quando ainda não foram gravados.
        /// </summary>
        public DadosFinanceirosDto ObterDadosFinanceiros(long projetoId)
        {
            // The existence of the header row decides between null and an object: a project saved
            // with no uses gets an empty Usos list.
            var id = Conexao.ExecuteScalar<long?>("select id from dados_financeiros where projeto_id = @projetoId", new { projetoId });

            if (!id.HasValue)
                return null;

            // u.id is aliased Id so the Uso object starts there; uses flagged padrao come first,
            // then by id.
            var usos = Conexao.Query<DadosFinanceirosUso, Uso, DadosFinanceirosUso>(
                @"select f.quantidade_unidades as QuantidadeUnidades, f.valor_venda as ValorVenda, f.ticket_medio as TicketMedio,
                         u.id as Id, u.nome, u.padrao
                    from dados_financeiros_uso f
                    join uso u on u.id = f.uso_id
                   where f.dados_financeiros_id = @id
                   order by u.padrao desc, u.id", (dados, uso) =>
                {
                    dados.Uso = uso;
                    return dados;
                }, new { id });

            return new DadosFinanceirosDto { IdProjeto = projetoId, Usos = usos.ToList() };
        }

        public IEnumerable<Uso> ListarUsos()
        {
            return Conexao.Query<Uso>("select id, nome, padrao from uso order by nome");
        }

        /// <summary>
        /// Troca os dados financeiros do projeto pelos dados: cada linha com um uso escolhido, sem
        /// repetir (as linhas em branco ficam de fora). Devolve o id dos dados financeiros do projeto.
        /// </summary>
        public long SalvarDadosFinanceiros(DadosFinanceiros dadosFinanceiros)
        {
            // A row is kept if it has a use or any value, so a row with values but no use stays
            // and yields id 0 below.
            var usos = (dadosFinanceiros.Usos ?? new List<DadosFinanceirosUso>())
                .Where(u => (u.Uso != null && u.Uso.Id != 0) || u.QuantidadeUnidades.HasValue || u.ValorVenda.HasValue || u.TicketMedio.HasValue).ToList();
            var idsUsos = usos.Select(u => u.Uso == null ? 0 : u.Uso.Id).ToList();

            // A 0 id means a row without a use; for ids { 3, 3, 5 }, Distinct gives 2, fewer than
            // 3, so the repeated-use message appears.
            Validar(new[]
            {
                idsUsos.Contains(0) ? string.Format(Comum.DeveSerSelecionado, "Uso") : null,
                idsUsos.Distinct().Count() < idsUsos.Count ? MensagemUsoRepetido : null
            });

            using (var transacao = Conexao.BeginTransaction())
            {
                // The no-op update on conflict makes returning give the existing row's id; on
                // conflict do nothing would return no row.
                var id = Conexao.ExecuteScalar<long?>(
                    @"insert into dados_financeiros (projeto_id) select id from projeto where id = @IdProjeto
                      on conflict (projeto_id) do update set projeto_id = excluded.projeto_id
                      returning id", new { dadosFinanceiros.IdProjeto }, transacao);

                Validar(new[] { id.HasValue ? null : string.Format(Comum.NaoEncontrado, "Projeto") });

                // Use rows are rewritten on every save; an empty list clears them.
                Conexao.Execute("delete from dados_financeiros_uso where dados_financeiros_id = @id", new { id }, transacao);
                Conexao.Execute(@"insert into dados_financeiros_uso (dados_financeiros_id, uso_id, quantidade_unidades, valor_venda, ticket_medio)
                                  values (@id, @UsoId, @QuantidadeUnidades, @ValorVenda, @TicketMedio)",
                                usos.Select(u => new { id, UsoId = u.Uso.Id, u.QuantidadeUnidades, u.ValorVenda, u.TicketMedio }), transacao);

                transacao.Commit();
                return id.Value;
            }
        }

        /// <summary>
        /// Planilha (xlsx) dos dados financeiros do projeto, um uso por linha; para a Incorporação
        /// (departamento 2) sem o valor de venda e o ticket médio, como na tela.
        /// </summary>
        public Stream ObterRelatorioDadosFinanceiros(DadosProjeto projeto, long departamentoId)
        {
            var dadosProjeto = ObterProjeto(projeto.Id, 0);

            Validar(new[] { dadosProjeto == null ? string.Format(Comum.NaoEncontrado, "Projeto") : null });

            // With 2 columns, Take keeps only use and unit count in the header and data rows; the
            // project row always has four cells.
            var colunas = departamentoId == 2 ? 2 : 4;
            // A project without saved figures exports only the two header rows.
            var dados = ObterDadosFinanceiros(projeto.Id) ?? new DadosFinanceirosDto();
            var linhas = new List<object[]>
            {
                new object[] { "Projeto", dadosProjeto.Nome, "Código", dadosProjeto.Codigo },
                new object[] { "Uso", "Unidades", "Valor de venda", "Ticket médio" }.Take(colunas).ToArray()
            };
            linhas.AddRange(dados.Usos.Select(u => new object[] { u.Uso.Nome, u.QuantidadeUnidades, u.ValorVenda, u.TicketMedio }.Take(colunas).ToArray()));

            // Rows 1 and 2 are the project row and the column headers.
            return CriarPlanilha("Dados financeiros", linhas, planilha => planilha.Rows(1, 2).Style.Font.Bold = true);
        }

        #endregion
    }
}
