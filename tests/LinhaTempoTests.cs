/*
 * Exercises the project timeline and the approval of stage completion through the real MVC
 * controllers, using the shared test base and helpers imported from ProjetoTests.
 * ProjetoComBaseline creates a project and saves baseline dates for two stages. Postar publishes a
 * post, tied to the timeline whenever a stage is given. Etapas reloads the timeline keyed by stage
 * id, so each test can read back stage status and dates after each action. The tests follow the
 * chain baseline, forecast, stage posts, then approval or rejection of a concluding post, checking
 * success flags, stored values and validation messages.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Mvc;
using Lansazo.AlphaBook.Controllers;
using Lansazo.AlphaBook.Dominio;
using Lansazo.AlphaBook.Dominio.DTO.AprovacaoEtapa;
using Lansazo.AlphaBook.Dominio.DTO.Projeto;
using Lansazo.AlphaBook.Dominio.Mensagens;
using Lansazo.AlphaBook.Models.Home;
using Lansazo.AlphaBook.Models.LinhaTempo;
using Lansazo.AlphaBook.Tests.Apoio;
using Xunit;
using static Lansazo.AlphaBook.Tests.ProjetoTests;

namespace Lansazo.AlphaBook.Tests
{
    /// <summary>
    /// Linha do tempo do projeto (J22) e aprovação da conclusão das etapas (J25).
    /// </summary>
    public class LinhaTempoTests : Teste
    {
        /// <summary>
        /// Stage ids are looked up once by name, so the tests can refer to Prospecção and
        /// Negociação without fixed database ids.
        /// </summary>
        private static readonly long Prospeccao = Etapa("Prospecção");
        private static readonly long Negociacao = Etapa("Negociação");

        private static AprovacaoEtapaController Aprovacao(string acao, string metodo = "GET")
        {
            // Builds the approval controller for one action and HTTP method, defaulting to GET for
            // the read-only listings.
            return Contexto.Criar<AprovacaoEtapaController>(acao, metodo);
        }

        /// <summary>
        /// Um projeto novo com a baseline de Prospecção (01/03/2026) e de Negociação (01/04/2026).
        /// </summary>
        private static long ProjetoComBaseline(string nome)
        {
            // A unique project name and a fresh status keep repeated runs from colliding.
            var id = CriarProjeto(nome, Status(Contexto.Unico("Status")));
            var linhaTempo = new LinhaTempoModel
            {
                EtapasLinhaTempo = new[]
                {
                    new EtapaLinhaTempo { Etapa = new Etapa { Id = Prospeccao }, DataBaseline = new DateTime(2026, 3, 1) },
                    new EtapaLinhaTempo { Etapa = new Etapa { Id = Negociacao }, DataBaseline = new DateTime(2026, 4, 1) }
                }
            };
            // The setup fails at once unless the save reports Success true, so later assertions
            // never run against a project without baseline dates.
            Assert.Equal(true, Contexto.Valor(Projeto("SalvarBaseline", "POST").SalvarBaseline(linhaTempo, id), "Success"));
            return id;
        }

        private static long Postar(PostagemModel model)
        {
            // Privacy id 1 is forced, and the post is marked as a timeline post exactly when a
            // stage id is set, so callers only supply the project, text and stage fields.
            model.PrivacidadeId = 1;
            model.LinhaTempo = model.EtapaId.HasValue;
            // The new post id comes back in the JSON under idPostagem; the cast to long fails the
            // test if it is missing.
            return (long)Contexto.Valor(Contexto.Criar<PostagemController>("Postar", "POST").Postar(model), "idPostagem");
        }

        private static Dictionary<long, EtapaLinhaTempo> Etapas(long projetoId)
        {
            // Keying by stage id lets assertions pick a stage directly; ToDictionary throws if the
            // timeline ever lists the same stage twice.
            return Contexto.Modelo<LinhaTempoModel>(Projeto("LinhaTempo").LinhaTempo(projetoId)).EtapasLinhaTempo.ToDictionary(e => e.Etapa.Id);
        }

        // J22: sem baseline, a linha do tempo traz as etapas do departamento para gravá-la (alguma
        // com data); depois, os status, a previsão e a ordem cronológica.
        [Fact]
        public void BaselinePrevisaoECronologica()
        {
            var id = CriarProjeto(Contexto.Unico("Linha"), Status(Contexto.Unico("Status")));
            // Before any baseline exists, the timeline is not displayed yet, but it can still be
            // edited and it already lists the department's stages for entry.
            var vazia = Contexto.Modelo<LinhaTempoModel>(Projeto("LinhaTempo").LinhaTempo(id));
            Assert.Equal(new object[] { false, 1L, "Aquisição de Terrenos", true }, new object[] { vazia.ExibirLinhaTempo, vazia.PassagemEtapaId, vazia.PassagensEtapa.Single().Nome, vazia.PodeAlterar });
            Assert.Equal(new[] { Prospeccao, Negociacao }, vazia.EtapasLinhaTempo.Select(e => e.Etapa.Id).Take(2));
            // The stages are sent back exactly as received, with no baseline dates, so the save is
            // refused with the baseline-required message.
            var erro = Projeto("SalvarBaseline", "POST").SalvarBaseline(new LinhaTempoModel { EtapasLinhaTempo = vazia.EtapasLinhaTempo }, id);
            Assert.Equal(new[] { "A data de baseline deve ser preenchida." }, Mensagens(erro));

            id = ProjetoComBaseline(Contexto.Unico("Linha"));
            var etapas = Etapas(id);
            // Both dated stages report status 2, while the last stage, which got no date, reports
            // status 1.
            Assert.Equal(new object[] { 2L, 2L, 1L }, new object[] { etapas[Prospeccao].StatusEtapa.Id, etapas[Negociacao].StatusEtapa.Id, etapas.Values.Last().StatusEtapa.Id });

            var previsao = Contexto.Modelo<PrevisaoModel>(Projeto("AdicionarPrevisao").AdicionarPrevisao(id, Prospeccao));
            // The baseline comes back as dd/MM/yyyy text, and the forecast is still null.
            Assert.Equal(new object[] { "Prospecção", "01/03/2026", null }, new object[] { previsao.EtapaNome, previsao.DataBaseline, previsao.DataPrevisao });
            // The returned model is reused for the save, with the project id filled in before
            // posting.
            previsao.ProjetoId = id;
            previsao.DataPrevisao = "15/04/2026";
            Assert.Equal(true, Contexto.Valor(Projeto("SalvarPrevisao", "POST").SalvarPrevisao(previsao), "Success"));
            // The forecast is sent as text and read back as a DateTime: "15/04/2026" becomes 15
            // April 2026.
            Assert.Equal(new DateTime(2026, 4, 15), Etapas(id)[Prospeccao].DataPrevisao);
            var cronologica = Contexto.Modelo<LinhaTempoModel>(Projeto("EtapasLinhaTempoCronologica").EtapasLinhaTempoCronologica(id));
            // Prospecção's forecast of 15 April is now later than Negociação's baseline of 1
            // April. The chronological view therefore lists Negociação first, the reverse of the
            // default order.
            Assert.Equal(new[] { Negociacao, Prospeccao }, cronologica.EtapasLinhaTempo.Select(e => e.Etapa.Id).Take(2));

            previsao.DataPrevisao = "";
            // An empty forecast string is refused with its own required-field message.
            Assert.Equal(new[] { "A data de previsão deve ser preenchida." }, Mensagens(Projeto("SalvarPrevisao", "POST").SalvarPrevisao(previsao)));
            previsao.DataPrevisao = "15/04/2026";
            // The last stage never received a baseline date; asking for its forecast returns the
            // stage-not-found message instead of a success.
            previsao.EtapaId = etapas.Values.Last().Etapa.Id;
            Assert.Equal(new[] { AprovacaoEtapa.EtapaNaoEncontrada }, Mensagens(Projeto("SalvarPrevisao", "POST").SalvarPrevisao(previsao)));
        }

        // J22: as postagens da etapa (detalhe, com termo, e a lista), a impressão da linha do tempo
        // do projeto e as etapas nas fases.
        [Fact]
        public void PostagensDaEtapaImpressaoEFases()
        {
            var id = ProjetoComBaseline(Contexto.Unico("Linha"));
            // StatusEtapaId 3 on a stage post moves Prospecção to status 3, as checked two lines
            // below.
            var post = Postar(new PostagemModel { ProjetoId = id, Titulo = "Visita", Postagem = "Visita ao terreno", EtapaId = Prospeccao, StatusEtapaId = 3 });
            // This post has no stage, so it is not a timeline post, yet it still appears in the
            // printed timeline.
            var comum = Postar(new PostagemModel { ProjetoId = id, Postagem = "Comum" });
            Assert.Equal(3L, Etapas(id)[Prospeccao].StatusEtapa.Id);

            // Filtering the detail by stage returns only the stage post, not the ordinary one.
            var detalhe = Contexto.Modelo<DetalheLinhaTempoDTO>(Projeto("EtapasLinhaTempoDetalhe").EtapasLinhaTempoDetalhe(new DetalheLinhaTempoDTO { ProjetoId = id, EtapaId = Prospeccao }));
            Assert.Equal(new object[] { "Prospecção", post }, new object[] { detalhe.EtapaNome, detalhe.Posts.Single().Id });
            // No stage is given here and neither post contains the term, so the list comes back
            // empty.
            detalhe = Contexto.Modelo<DetalheLinhaTempoDTO>(Projeto("EtapasLinhaTempoDetalhe").EtapasLinhaTempoDetalhe(new DetalheLinhaTempoDTO { ProjetoId = id, Termo = "reunião" }));
            Assert.Empty(detalhe.Posts);
            var impressao = Contexto.Modelo<DetalheLinhaTempoDTO>(Projeto("ImpressaoTimeline").ImpressaoTimeline(new DetalheLinhaTempoDTO { ProjetoId = id }));
            // The print includes every post of the project, newest first, so the later ordinary
            // post precedes the stage post.
            Assert.Equal(new[] { comum, post }, impressao.Posts.Select(p => p.Id));
            var lista = Projeto("ListarPostsEtapaLinhaTempo").ListarPostsEtapaLinhaTempo(id, Prospeccao);
            // The stage name travels in ViewBag and the posts as the model, so both are read from
            // the same result.
            Assert.Equal(new object[] { "Prospecção", post }, new object[] { ((ViewResultBase)lista).ViewBag.EtapaNome, Contexto.Modelo<IEnumerable<PostagemModel>>(lista).Single().Id });

            Projeto("SalvarFaseProjeto", "POST").SalvarFaseProjeto(new FaseProjetoDto { ProjetoPaiId = id, Nome = "Fase A" });
            Projeto("SalvarFaseProjeto", "POST").SalvarFaseProjeto(new FaseProjetoDto { ProjetoPaiId = id, Nome = "Fase B" });
            // The phase id is read back with SQL by name and parent, since the save result is not
            // inspected.
            var fase = Contexto.Escalar("select id from projeto where nome = 'Fase B' and projeto_pai_id = " + id);
            // Only Fase B gets a post on Prospecção, so it is the only phase whose status for that
            // stage changes.
            Postar(new PostagemModel { ProjetoId = fase, Postagem = "Início na fase B", EtapaId = Prospeccao, StatusEtapaId = 3 });
            var fases = Contexto.Modelo<IEnumerable<FaseProjetoDto>>(Projeto("ListarFasesProjetoEtapa").ListarFasesProjetoEtapa(id, Prospeccao));
            // Phases are listed in name order with their status for the stage: Fase A untouched,
            // Fase B after its post.
            Assert.Equal(new[] { "Fase A|Não se aplica", "Fase B|Aguardando início" }, fases.Select(f => f.Nome + "|" + f.NomeStatus));
            var porFase = Contexto.Modelo<LinhaTempoModel>(Projeto("EtapasLinhaTempoFases").EtapasLinhaTempoFases(id, 1));
            // The phases view flags the phases tab and shows status 3 for the first stage.
            Assert.Equal(new object[] { true, 3L, 1L }, new object[] { porFase.AbaFases, porFase.EtapasLinhaTempo.First().StatusEtapa.Id, porFase.PassagemEtapaId });
        }

        // J25: a postagem que conclui a etapa aguarda aprovação; validada depois da baseline, a
        // etapa fica concluída após o prazo e empurra a previsão da seguinte; rejeitada, a etapa
        // volta ao status de antes; uma decisão já tomada ou uma data inválida é recusada.
        [Fact]
        public void ConclusaoValidadaOuRejeitada()
        {
            var id = ProjetoComBaseline(Contexto.Unico("Aprovação"));
            // StatusEtapaId 6 with EtapaConcluida and a retroactive date of 11/03/2026 requests
            // completion; the stage then waits for approval instead of concluding.
            var post = Postar(new PostagemModel { ProjetoId = id, Postagem = "Prospecção feita", EtapaId = Prospeccao, StatusEtapaId = 6, EtapaConcluida = true, DataRetroativa = new DateTime(2026, 3, 11) });
            Assert.Equal((long)StatusEtapaEnum.AguardandoAprovacao, Etapas(id)[Prospeccao].StatusEtapa.Id);
            Assert.Equal("~/Views/AprovacaoEtapa/Index.cshtml", ((PartialViewResult)Aprovacao("AprovacaoEtapa").AprovacaoEtapa()).ViewName);
            // Single with a predicate picks this post out of any pending items left by other
            // tests.
            var pendente = Contexto.Modelo<IEnumerable<EtapaPendenteAprovacaoDto>>(Aprovacao("ListarEtapasPendentesAprovacao").ListarEtapasPendentesAprovacao()).Single(p => p.PostagemId == post);
            Assert.Equal(new object[] { id, Prospeccao, new DateTime(2026, 3, 11) }, new object[] { pendente.ProjetoId, pendente.EtapaId, pendente.DataConclusao });
            Assert.Equal(Prospeccao, Contexto.Modelo<PostagemModel>(Aprovacao("CarregarDetalhePost").CarregarDetalhePost(post)).EtapaId);

            // "11-03" is not a full dd/MM/yyyy date, so validation fails without changing
            // anything; the next call with the full date succeeds.
            Assert.Equal(false, Contexto.Valor(Aprovacao("ValidarConclusao", "POST").ValidarConclusao(post, id, "11-03", Prospeccao), "Success"));
            Assert.Equal(true, Contexto.Valor(Aprovacao("ValidarConclusao", "POST").ValidarConclusao(post, id, "11/03/2026", Prospeccao), "Success"));
            var etapas = Etapas(id);
            // Prospecção concludes on 11/03, ten days after its 01/03 baseline. Negociação's
            // forecast moves from its 01/04 baseline to 11/04, the same ten-day shift.
            Assert.Equal(new object[] { 5L, new DateTime(2026, 3, 11), new DateTime(2026, 4, 11) },
                         new object[] { etapas[Prospeccao].StatusEtapa.Id, etapas[Prospeccao].DataConclusao, etapas[Negociacao].DataPrevisao });
            var r = Aprovacao("RejeitarConclusao", "POST").RejeitarConclusao(post, id, "11/03/2026", Prospeccao);
            // Rejecting a post that was already validated is refused, because it no longer awaits
            // approval.
            Assert.Equal(new[] { AprovacaoEtapa.ConclusaoNaoAguardaAprovacao }, Mensagens(r));

            // No retroactive date is given here; the rejection below still sends 01/04/2026.
            post = Postar(new PostagemModel { ProjetoId = id, Postagem = "Negociação feita", EtapaId = Negociacao, StatusEtapaId = 6, EtapaConcluida = true });
            Assert.Equal(true, Contexto.Valor(Aprovacao("RejeitarConclusao", "POST").RejeitarConclusao(post, id, "01/04/2026", Negociacao), "Success"));
            // After the rejection, Negociação is back to status 2, its value before the post, and
            // its completion date is cleared.
            Assert.Equal(new object[] { 2L, null }, new object[] { Etapas(id)[Negociacao].StatusEtapa.Id, Etapas(id)[Negociacao].DataConclusao });
            // Nothing remains pending for this project once both decisions are taken.
            Assert.DoesNotContain(Contexto.Modelo<IEnumerable<EtapaPendenteAprovacaoDto>>(Aprovacao("ListarEtapasPendentesAprovacao").ListarEtapasPendentesAprovacao()), p => p.ProjetoId == id);
        }
    }
}
