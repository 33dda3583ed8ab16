using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Dapper;
using Lansazo.AlphaBook.Dominio;
using Lansazo.AlphaBook.Dominio.DTO.AprovacaoEtapa;
using Lansazo.AlphaBook.Dominio.DTO.Projeto;
using Lansazo.AlphaBook.Dominio.Mensagens;

namespace Lansazo.AlphaBook.Servicos
{
    /// <summary>
    /// Linha do tempo dos projetos (J22): as etapas do departamento com o status, a baseline, a
    /// previsão e a conclusão que têm no projeto (linha_tempo_etapa); e a aprovação da conclusão
    /// das etapas (J25).
    /// </summary>
    public partial class ServicoProjeto
    {
        #region Linha do tempo

        /// <summary>
        /// As etapas com os dados da linha do tempo ({0}: as linhas de linha_tempo_etapa, por
        /// etapa); sem dados, o status é 1 (não se aplica). Depois vem o filtro.
        /// </summary>
        private const string SelectEtapaLinhaTempo =
            @"select l.data_baseline as DataBaseline, l.data_previsao as DataPrevisao, l.data_conclusao as DataConclusao,
                     e.id, e.nome, s.id, s.nome
                from etapa e
                left join {0} l on l.etapa_id = e.id
                join status_etapa s on s.id = coalesce(l.status_etapa_id, 1) ";

        private const string LinhaTempoProjeto = "(select * from linha_tempo_etapa where projeto_id = @projetoId)";

        /// <summary>
        /// As etapas nas fases (projetos filhos) do projeto: a maior baseline, previsão e conclusão
        /// entre as fases e o status menos adiantado dos que se aplicam (de 2 a 6 os status vão do
        /// início à conclusão).
        /// </summary>
        private const string LinhaTempoFases =
            @"(select l.etapa_id, max(l.data_baseline) as data_baseline, max(l.data_previsao) as data_previsao, max(l.data_conclusao) as data_conclusao,
                      min(l.status_etapa_id) filter (where l.status_etapa_id <> 1) as status_etapa_id
                 from linha_tempo_etapa l join projeto f on f.id = l.projeto_id
                where f.projeto_pai_id = @projetoId group by l.etapa_id)";

        /// <summary>
        /// As etapas do departamento, quando o projeto tem a baseline delas (alguma etapa com data).
        /// </summary>
        private const string FiltroLinhaTempoDepartamento =
            @"where e.departamento_id = @departamentoId
                and exists (select 1 from linha_tempo_etapa b join etapa be on be.id = b.etapa_id
                             where b.projeto_id = @projetoId and be.departamento_id = @departamentoId and b.data_baseline is not null) ";

        private IEnumerable<EtapaLinhaTempo> ConsultarEtapasLinhaTempo(string filtro, object parametros, string linhas = LinhaTempoProjeto)
        {
            return Conexao.Query<EtapaLinhaTempo, Etapa, StatusEtapa, EtapaLinhaTempo>(
                string.Format(SelectEtapaLinhaTempo, linhas) + filtro, (etapaLinhaTempo, etapa, status) =>
                {
                    etapaLinhaTempo.Etapa = etapa;
                    etapaLinhaTempo.StatusEtapa = status;
                    return etapaLinhaTempo;
                }, parametros).ToList();
        }

        /// <summary>
        /// Dá o status à etapa na linha do tempo do projeto (sem status, nada muda).
        /// </summary>
        internal static void GravarStatusEtapa(IDbConnection conexao, long projetoId, long etapaId, long? statusId, IDbTransaction transacao)
        {
            if (statusId.HasValue)
                conexao.Execute(
                    @"insert into linha_tempo_etapa (projeto_id, etapa_id, status_etapa_id) values (@projetoId, @etapaId, @statusId)
                      on conflict (projeto_id, etapa_id) do update set status_etapa_id = excluded.status_etapa_id",
                    new { projetoId, etapaId, statusId }, transacao);
        }

        public IEnumerable<PassagemEtapa> ListarPassagensEtapa(long departamentoId)
        {
            return Conexao.Query<PassagemEtapa>("select id, nome from passagem_etapa where departamento_id = @departamentoId order by id", new { departamentoId });
        }

        public IEnumerable<Etapa> ListarEtapas(long departamentoId)
        {
            return Conexao.Query<Etapa>("select id, nome from etapa where departamento_id = @departamentoId order by id", new { departamentoId });
        }

        /// <summary>
        /// A linha do tempo do projeto no departamento, na ordem das etapas; vazia enquanto não há
        /// baseline.
        /// </summary>
        public IEnumerable<EtapaLinhaTempo> ListarEtapasLinhaTempo(long projetoId, long departamentoId)
        {
            return ConsultarEtapasLinhaTempo(FiltroLinhaTempoDepartamento + "order by e.id", new { projetoId, departamentoId });
        }

        /// <summary>
        /// A linha do tempo na ordem das datas: a da conclusão, senão a da previsão, senão a da baseline.
        /// </summary>
        public IEnumerable<EtapaLinhaTempo> ListarEtapasLinhaTempoCronologica(long projetoId, long departamentoId)
        {
            return ConsultarEtapasLinhaTempo(FiltroLinhaTempoDepartamento + "order by coalesce(l.data_conclusao, l.data_previsao, l.data_baseline) nulls last, e.id",
                                             new { projetoId, departamentoId });
        }

        public IEnumerable<EtapaLinhaTempo> ListarEtapasLinhaTempoFases(long projetoId, long departamentoId)
        {
            return ConsultarEtapasLinhaTempo("where e.departamento_id = @departamentoId order by e.id", new { projetoId, departamentoId }, LinhaTempoFases);
        }

        /// <summary>
        /// As fases do projeto, cada uma com o status que a etapa tem nela (em NomeStatus).
        /// </summary>
        public IEnumerable<FaseProjetoDto> ListarFasesProjetoEtapa(long projetoId, long etapaId)
        {
            return Conexao.Query<FaseProjetoDto>(
                SelectFase.Replace("left join status_projeto s on s.id = f.status_projeto_id",
                                   @"left join linha_tempo_etapa l on l.projeto_id = f.id and l.etapa_id = @etapaId
                                     join status_etapa s on s.id = coalesce(l.status_etapa_id, 1)") + " order by f.nome",
                new { projetoId, etapaId });
        }

        /// <summary>
        /// A etapa com os dados que tem na linha do tempo do projeto; null se a etapa não existe.
        /// </summary>
        public EtapaLinhaTempo ObterEtapaLinhaTempo(long projetoId, long etapaId)
        {
            return ConsultarEtapasLinhaTempo("where e.id = @etapaId", new { projetoId, etapaId }).SingleOrDefault();
        }

        /// <summary>
        /// Os marcos da linha do tempo do projeto que o usuário vê (com a etapa, só os dela), com o termo.
        /// </summary>
        public IEnumerable<PostagemDto> ListarPostsLinhaTempo(DetalheLinhaTempoDTO detalhe)
        {
            using (var timeline = new ServicoTimeline())
            {
                return timeline.ListarPostsVisiveis(" and p.marco and (@etapaId::bigint is null or p.etapa_id = @etapaId)",
                    new { usuarioId = detalhe.UsuarioId, departamentoId = detalhe.DepartamentoId, id = (long?)null, projetoId = (long?)detalhe.ProjetoId, Top = (int?)null, etapaId = detalhe.EtapaId },
                    detalhe.Termo).ToList();
            }
        }

        public IEnumerable<PostagemDto> ListarPostsEtapaLinhaTempo(long projetoId, long etapaId, int usuarioId, long departamentoId)
        {
            return ListarPostsLinhaTempo(new DetalheLinhaTempoDTO { ProjetoId = projetoId, EtapaId = etapaId, UsuarioId = usuarioId, DepartamentoId = departamentoId });
        }

        /// <summary>
        /// Grava a baseline das etapas do departamento no projeto: uma etapa sem data não se aplica
        /// a ele (status 1; com data, 2: normal), e alguma precisa de data. Etapas já iniciadas ou
        /// concluídas ficam com o seu status.
        /// </summary>
        public void SalvarBaseline(LinhaTempo linhaTempo, long departamentoId)
        {
            var etapas = (linhaTempo.EtapasLinhaTempo ?? Enumerable.Empty<EtapaLinhaTempo>()).Where(e => e.Etapa != null).ToList();

            Validar(new[] { etapas.Any(e => e.DataBaseline.HasValue) ? null : string.Format(Comum.DeveSerPreenchida, "data de baseline") });

            using (var transacao = Conexao.BeginTransaction())
            {
                Conexao.Execute(
                    @"insert into linha_tempo_etapa (projeto_id, etapa_id, status_etapa_id, data_baseline)
                      select @projetoId, id, case when @DataBaseline::date is null then 1 else 2 end, @DataBaseline
                        from etapa where id = @EtapaId and departamento_id = @departamentoId
                      on conflict (projeto_id, etapa_id) do update set data_baseline = excluded.data_baseline,
                          status_etapa_id = case when linha_tempo_etapa.status_etapa_id in (1, 2) then excluded.status_etapa_id else linha_tempo_etapa.status_etapa_id end",
                    etapas.Select(e => new { projetoId = linhaTempo.Projeto.Id, EtapaId = e.Etapa.Id, e.DataBaseline, departamentoId }), transacao);

                transacao.Commit();
            }
        }

        /// <summary>
        /// Grava a previsão da etapa na linha do tempo do projeto (a baseline fica).
        /// </summary>
        public void AtualizarDataPrevisao(EtapaLinhaTempo etapaLinhaTempo, long projetoId, int usuarioId)
        {
            Validar(new[] { etapaLinhaTempo.DataPrevisao.HasValue ? null : string.Format(Comum.DeveSerPreenchida, "data de previsão") });

            var alteradas = Conexao.Execute(
                "update linha_tempo_etapa set data_previsao = @DataPrevisao where projeto_id = @projetoId and etapa_id = @Id and data_baseline is not null",
                new { etapaLinhaTempo.DataPrevisao, projetoId, etapaLinhaTempo.Etapa.Id });

            Validar(new[] { alteradas == 0 ? AprovacaoEtapa.EtapaNaoEncontrada : null });
        }

        #endregion

        #region Aprovação de etapas

        /// <summary>
        /// As postagens que concluem uma etapa e aguardam a aprovação do usuário: a de um superior
        /// do responsável pelo projeto (principal) ou de um administrador.
        /// </summary>
        private const string SelectEtapaPendente =
            @"with recursive subordinados as (
                  select id from usuario where coordenador_id = @usuarioId
                  union
                  select u.id from usuario u join subordinados s on u.coordenador_id = s.id)
              select p.id as PostagemId, pr.id as ProjetoId, pr.nome as NomeProjeto, e.id as EtapaId, e.nome as EtapaNome,
                     u.nome || ' ' || coalesce(u.sobrenome, '') as NomeUsuario, p.data_publicacao as DataPublicacao,
                     coalesce(p.data_retroativa, p.data_publicacao)::date as DataConclusao, l.data_baseline as DataBaseline, l.data_previsao as DataPrevisao
                from postagem p
                join postagem_projeto pp on pp.postagem_id = p.id and pp.principal
                join projeto pr on pr.id = pp.projeto_id
                join etapa e on e.id = p.etapa_id
                join usuario u on u.id = p.usuario_id
                left join linha_tempo_etapa l on l.projeto_id = pr.id and l.etapa_id = e.id
               where p.etapa_concluida and p.conclusao_aprovada is null
                 and (pr.usuario_responsavel_id in (select id from subordinados)
                      or exists (select 1 from usuario a where a.id = @usuarioId and a.administrador)) ";

        public IEnumerable<EtapaPendenteAprovacaoDto> ListarEtapasPendentesAprovacao(int usuarioId)
        {
            return Conexao.Query<EtapaPendenteAprovacaoDto>(SelectEtapaPendente + "order by p.id", new { usuarioId });
        }

        /// <summary>
        /// Grava a decisão sobre a postagem pendente (a que conclui a etapa do projeto e aguarda o
        /// usuário) e devolve a etapa como a linha do tempo a tem.
        /// </summary>
        private EtapaPendenteAprovacaoDto Decidir(long idPost, long projetoId, long etapaId, int usuarioId, bool aprovada, IDbTransaction transacao)
        {
            var pendente = Conexao.QuerySingleOrDefault<EtapaPendenteAprovacaoDto>(
                SelectEtapaPendente + "and p.id = @idPost and pr.id = @projetoId and e.id = @etapaId", new { idPost, projetoId, etapaId, usuarioId }, transacao);

            Validar(new[] { pendente == null ? AprovacaoEtapa.ConclusaoNaoAguardaAprovacao : null });

            Conexao.Execute("update postagem set conclusao_aprovada = @aprovada, usuario_aprovacao_id = @usuarioId, data_aprovacao = now() where id = @idPost",
                            new { idPost, usuarioId, aprovada }, transacao);
            return pendente;
        }

        /// <summary>
        /// Valida a conclusão: a etapa fica concluída na data dada (após o prazo, depois da
        /// baseline) e, concluída depois da previsão (ou da baseline), empurra na mesma medida as
        /// previsões das etapas seguintes do departamento ainda abertas.
        /// </summary>
        public void ValidarConclusao(long idPost, long projetoId, DateTime dataConclusao, int usuarioId, long etapaId)
        {
            using (var transacao = Conexao.BeginTransaction())
            {
                var etapa = Decidir(idPost, projetoId, etapaId, usuarioId, true, transacao);
                var previsto = etapa.DataPrevisao ?? etapa.DataBaseline;
                var atraso = previsto.HasValue ? (dataConclusao.Date - previsto.Value).Days : 0;

                Conexao.Execute(
                    @"insert into linha_tempo_etapa (projeto_id, etapa_id, status_etapa_id, data_conclusao) values (@projetoId, @etapaId, @status, @dataConclusao)
                      on conflict (projeto_id, etapa_id) do update set status_etapa_id = excluded.status_etapa_id, data_conclusao = excluded.data_conclusao",
                    new
                    {
                        projetoId, etapaId, dataConclusao = dataConclusao.Date,
                        status = (long)(dataConclusao.Date > etapa.DataBaseline ? StatusEtapaEnum.ConcluidaAposPrazo : StatusEtapaEnum.Concluido)
                    }, transacao);

                if (atraso > 0)
                    Conexao.Execute(
                        @"update linha_tempo_etapa l set data_previsao = coalesce(l.data_previsao, l.data_baseline) + @atraso
                            from etapa e
                           where e.id = l.etapa_id and l.projeto_id = @projetoId and l.etapa_id > @etapaId and l.data_baseline is not null
                             and l.data_conclusao is null and e.departamento_id = (select departamento_id from etapa where id = @etapaId)",
                        new { projetoId, etapaId, atraso }, transacao);

                transacao.Commit();
            }
        }

        /// <summary>
        /// Rejeita a conclusão: a etapa continua aberta, com o status que tinha antes da postagem
        /// (sem ele, 2: normal).
        /// </summary>
        public void RejeitarConclusao(long idPost, long projetoId, DateTime dataConclusao, int usuarioId, long etapaId)
        {
            using (var transacao = Conexao.BeginTransaction())
            {
                Decidir(idPost, projetoId, etapaId, usuarioId, false, transacao);
                Conexao.Execute(
                    @"update linha_tempo_etapa set status_etapa_id = coalesce((select status_etapa_de_id from postagem where id = @idPost), 2)
                       where projeto_id = @projetoId and etapa_id = @etapaId",
                    new { idPost, projetoId, etapaId }, transacao);

                transacao.Commit();
            }
        }

        #endregion
    }
}
