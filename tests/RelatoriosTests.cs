/*
 * Exercises the structure, pipeline, landbank and project progress reports through their
 * controller actions, and in places through the project service client, to compare what different
 * callers see. NovoUsuario and NovoProjeto save through the admin and project screens, then read
 * the new id back with SQL by the unique login or name. Baseline turns alternating stage ids and
 * dates into a timeline model. Planilha checks that the download name carries the report name and
 * today's date, then opens the first worksheet with ClosedXML, and Linha reads the used cells of a
 * single row.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Mvc;
using ClosedXML.Excel;
using Lansazo.AlphaBook.Controllers;
using Lansazo.AlphaBook.Dominio;
using Lansazo.AlphaBook.Dominio.DTO;
using Lansazo.AlphaBook.Dominio.DTO.Projeto;
using Lansazo.AlphaBook.Dominio.DTO.Relatorio.AndamentoProjetos;
using Lansazo.AlphaBook.Models.Home;
using Lansazo.AlphaBook.Models.LinhaTempo;
using Lansazo.AlphaBook.Models.Relatorios;
using Lansazo.AlphaBook.Servicos.Contratos;
using Lansazo.AlphaBook.Tests.Apoio;
using Resource.Services;
using Xunit;
using static Lansazo.AlphaBook.Tests.ProjetoTests;

namespace Lansazo.AlphaBook.Tests
{
    /// <summary>
    /// Relatórios (J47-J50): estrutura, pipeline, landbank e andamento dos projetos.
    /// </summary>
    public class RelatoriosTests : Teste
    {
        /// <summary>
        /// Builds the reports controller with the default method, because every report action used
        /// here is a read.
        /// </summary>
        private static RelatoriosController Relatorios(string acao)
        {
            return Contexto.Criar<RelatoriosController>(acao);
        }

        /// <summary>
        /// The id is looked up by login, so the login must be unique. The superior is optional.
        /// </summary>
        private static int NovoUsuario(string login, long departamento, int cargo, int? superior = null)
        {
            Contexto.Criar<AdminController>("SalvarUsuario", "POST").SalvarUsuario(new UsuarioDto
            {
                Login = login, Nome = login, DepartamentoId = departamento, IdCargo = cargo, IdUsuarioSuperior = superior
            });
            return (int)Contexto.Escalar(string.Format("select id from usuario where login = '{0}'", login));
        }

        /// <summary>
        /// Codigo takes the first three characters of the name, so a shorter name makes Substring
        /// throw. Every project is saved with state SP, and only the city varies.
        /// </summary>
        private static long NovoProjeto(string nome, long status, int responsavel, int cidade = 1)
        {
            Projeto("SalvarDadosProjeto", "POST").SalvarDadosProjeto(new DadosProjetoDTO
            {
                Nome = nome, Codigo = nome.Substring(0, 3), StatusId = status, UsuarioResponsavelId = responsavel, CidadeId = cidade, EstadoId = "SP"
            });
            return Contexto.Escalar(string.Format("select id from projeto where nome = '{0}'", nome));
        }

        /// <summary>
        /// Reads the arguments as pairs: a boxed long stage id followed by a DateTime or null. An
        /// odd count fails on the i + 1 index, and values of other types fail the casts. For
        /// example, (p, d1, n, d2) gives two stages with those baseline dates.
        /// </summary>
        private static LinhaTempoModel Baseline(params object[] etapasEDatas)
        {
            var etapas = new List<EtapaLinhaTempo>();
            for (var i = 0; i < etapasEDatas.Length; i += 2)
                etapas.Add(new EtapaLinhaTempo { Etapa = new Etapa { Id = (long)etapasEDatas[i] }, DataBaseline = (DateTime?)etapasEDatas[i + 1] });
            return new LinhaTempoModel { EtapasLinhaTempo = etapas };
        }

        /// <summary>
        /// The name is expected to be the report name, a dash, today as ddMMyyyy and ".xlsx",
        /// computed from DateTime.Now when the check runs.
        /// </summary>
        private static IXLWorksheet Planilha(ActionResult resultado, string nome)
        {
            var arquivo = (FileStreamResult)resultado;
            Assert.Equal(string.Format("{0}-{1:ddMMyyyy}.xlsx", nome, DateTime.Now), arquivo.FileDownloadName);
            return new XLWorkbook(arquivo.FileStream).Worksheet(1);
        }

        /// <summary>
        /// Only used cells are returned, so an empty cell shifts the positions of the values after
        /// it.
        /// </summary>
        private static IEnumerable<string> Linha(IXLWorksheet planilha, int linha)
        {
            return planilha.Row(linha).CellsUsed().Select(c => c.GetString());
        }

        // J47: a estrutura conta de início os projetos fora dos status finais; cada pessoa conta os da sua equipe, os do último nível só os seus;
        // o detalhe de quem não tem contato vem sem telefones.
        [Fact]
        public void EstruturaContaProjetosPorStatusEEquipe()
        {
            // Spaces become dots so the name can serve as part of a login.
            var nome = Contexto.Unico("Estrutura").Replace(" ", ".");
            var gerente = NovoUsuario(nome + ".g", 1, 2, 1);
            var analista = NovoUsuario(nome + ".a", 1, 4, gerente);
            var aberto = Status(nome + " aberto");
            Contexto.Criar<AdminController>("SalvarStatusProjeto", "POST").SalvarStatusProjeto(new StatusProjetoDto { Nome = nome + " final", DepartamentoId = 1, Final = true });
            var final = Contexto.Escalar(string.Format("select id from status_projeto where nome = '{0} final'", nome));
            // The analyst has one project in the open status and one in the final status, and the
            // manager has one open project.
            NovoProjeto(nome + " A1", aberto, analista);
            NovoProjeto(nome + " A2", final, analista);
            NovoProjeto(nome + " G1", aberto, gerente);

            // Without a filter, the report centers on user 1 and marks the final status apart from
            // the open one in its filters.
            var inicial = Contexto.Modelo<RelatorioEstruturaModel>(Relatorios("RelatorioEstrutura").RelatorioEstrutura());
            Assert.Equal(new object[] { 1, true, false }, new object[] { inicial.Central.Id, inicial.Filtros.Single(s => s.Id == final).Final, inicial.Filtros.Single(s => s.Id == aberto).Final });

            var estrutura = Contexto.Modelo<RelatorioEstruturaModel>(Relatorios("GerarEstrutura").GerarEstrutura(gerente, new[] { aberto }));
            // Filtered by the open status, the manager counts 2 (own G1 plus the analyst's A1),
            // and the analyst below counts 1 because A2 is final. User 1 appears as the manager's
            // superior.
            Assert.Equal(new object[] { 1, 2, 1 }, new object[] { estrutura.Pai.Id, estrutura.Central.QuantidadeProjetos, estrutura.Filhos.Single().QuantidadeProjetos });
            // Without a status filter, the manager's count includes the final A2 too, giving 3.
            Assert.Equal(3, Contexto.Modelo<RelatorioEstruturaModel>(Relatorios("GerarEstrutura").GerarEstrutura(gerente)).Central.QuantidadeProjetos);

            // The analyst's project list includes A2 in the final status as well as A1.
            var projetos = Contexto.Modelo<List<ProjetoDto>>(Relatorios("CarregarProjetosUsuario").CarregarProjetosUsuario(analista, null, true));
            Assert.Equal(new[] { nome + " A1", nome + " A2" }, projetos.Select(p => p.Nome));

            var detalhe = Contexto.Modelo<DadosGeraisUsuarioDto>(Relatorios("CarregarDetalheUsuario").CarregarDetalheUsuario(analista));
            Assert.Equal(new object[] { "Analista", null, 27 }, new object[] { detalhe.Cargo, detalhe.TelefoneComercial, detalhe.UFs.Count() });
        }

        // J48: pipeline filtrado e paginado, com as somas dos dados financeiros, e a planilha; a Incorporação não vê o VGV, salvo o administrador.
        [Fact]
        public void PipelineFiltraPaginaEExporta()
        {
            var nome = Contexto.Unico("Pipeline");
            var responsavel = NovoUsuario(nome.Replace(" ", "."), 1, 4);
            var status = Status(nome);
            // All three projects are saved with state SP, but they sit in cities 1, 4 and 2. The
            // names SP, PR and RJ follow the state of each project's city.
            var sp = NovoProjeto(nome + " SP", status, responsavel);
            NovoProjeto(nome + " PR", status, responsavel, 4);
            NovoProjeto(nome + " RJ", status, responsavel, 2);
            Contexto.Criar<AdminController>("SalvarUso", "POST").SalvarUso(new Uso { Nome = nome });
            var uso = new Uso { Id = (int)Contexto.Escalar(string.Format("select id from uso where nome = '{0}'", nome)) };
            Projeto("SalvarDadosFinanceiros", "POST").SalvarDadosFinanceiros(new DadosFinanceirosDto
            {
                IdProjeto = sp, Usos = new List<DadosFinanceirosUso> { new DadosFinanceirosUso { Uso = uso, QuantidadeUnidades = 40, ValorVenda = 900m } }
            });

            // The state filter is SP and PR. The RJ project, in city 2, is left out, which shows
            // that the filter goes by the city's state.
            Func<int, int?, IEnumerable<ProjetoRelatorioDto>> listar = (pagina, tamanho) => Contexto.Modelo<IEnumerable<ProjetoRelatorioDto>>(
                Relatorios("ListarDadosPipeline").ListarDadosPipeline(0, 0, pagina, new[] { "SP", "PR" }, null, new[] { status.ToString() }, new[] { responsavel.ToString() }, tamanho));
            var primeira = listar(1, null).ToList();
            // The first page lists PR and then SP by name. Only SP has financial data: 40 units at
            // 900.
            Assert.Equal(new object[] { nome + " PR", nome + " SP", 40, 900m }, new object[] { primeira[0].Nome, primeira[1].Nome, primeira[1].QuantidadeUnidades, primeira[1].ValorVenda });
            // Page 2 with a page size of 1 holds the second of the two matching projects, which is
            // SP.
            Assert.Equal(nome + " SP", listar(2, 1).Single().Nome);

            // Without the state filter, the spreadsheet lists all three projects under the
            // "Projeto" header of column 2. Column 10 is VGV, and row 4 (SP) shows 900.
            var planilha = Planilha(Relatorios("RelatorioPipelineExportar").RelatorioPipelineExportar(null, null, null, new[] { responsavel.ToString() }), "RelatorioPipeline");
            Assert.Equal(new[] { "Projeto", nome + " PR", nome + " RJ", nome + " SP" }, planilha.Column(2).CellsUsed().Select(c => c.GetString()));
            Assert.Equal(new[] { "VGV", "900" }, new[] { planilha.Cell(1, 10).GetString(), planilha.Cell(4, 10).GetString() });

            using (var servico = new Client<IServicoProjeto>())
            {
                // The service export for department 2 has 9 header columns when the boolean is
                // false and 10 when it is true. The extra column is the VGV column seen above.
                Assert.Equal(9, new XLWorkbook(servico.Proxy.RelatorioPipelineExportar(2, false, null, null, null, responsavel.ToString())).Worksheet(1).Row(1).CellsUsed().Count());
                Assert.Equal(10, new XLWorkbook(servico.Proxy.RelatorioPipelineExportar(2, true, null, null, null, responsavel.ToString())).Worksheet(1).Row(1).CellsUsed().Count());
                // The same department's pipeline listing comes back with no sale value for SP,
                // even though one was saved.
                Assert.Null(servico.Proxy.ListarDadosPipeline(2, 0, 0, 1, null, null, null, responsavel.ToString(), null).Single(p => p.Id == sp).ValorVenda);
            }
        }

        // J49: landbank (os projetos passados à Incorporação) pela etapa atual, pela maturação e pelo produto, e a planilha.
        [Fact]
        public void LandbankPorEtapaAtualEMaturacao()
        {
            var nome = Contexto.Unico("Landbank");
            var responsavel = NovoUsuario(nome.Replace(" ", "."), 2, 8);
            var status = Status(nome);
            // Both projects start with user 1 as responsible and are then passed to department 2
            // and assigned to the new user.
            var projetos = new[] { nome + " A", nome + " B" }.Select(n => NovoProjeto(n, status, 1)).ToArray();
            using (var servico = new Client<IServicoProjeto>())
                foreach (var id in projetos)
                {
                    Projeto("SalvarPassagemProjeto", "POST").SalvarPassagemProjeto(new EfetuarPassagemModel { IdProjeto = id, IdDepartamento = 2, Consideracoes = "Ok" });
                    Contexto.Criar<ProjetosRecebidosController>("AtribuirProjetoAUsuario", "POST").AtribuirProjetoAUsuario(id, responsavel);
                    // A gets two baseline stages, the second with the later date, and B gets only
                    // one.
                    var linhaTempo = id == projetos[0] ? Baseline(Etapa("Projeto"), new DateTime(2027, 1, 1), Etapa("Entrega"), new DateTime(2029, 5, 1))
                                                       : Baseline(Etapa("Aprovação"), new DateTime(2028, 2, 1));
                    // The timeline is saved through the service for department 2 rather than
                    // through the controller.
                    servico.Proxy.SalvarBaseline(linhaTempo.CriarDominio(id), 2);
                }

            Func<long?, string, IEnumerable<ProjetoRelatorioDto>> listar = (etapa, maturacao) => Contexto.Modelo<IEnumerable<ProjetoRelatorioDto>>(
                Relatorios("ListarProjetosLandbank").ListarProjetosLandbank(11, 1, 1, null, null, null, maturacao, new[] { responsavel.ToString() }, null, null, etapa));
            // Each project's current stage is its first baseline stage, and its maturation is the
            // year of its latest baseline date. For A that is the Projeto stage with the year of
            // its later Entrega date.
            Assert.Equal(new[] { nome + " A|Projeto|2029", nome + " B|Aprovação|2028" }, listar(null, null).Select(p => p.Nome + "|" + p.NomeEtapaAtual + "|" + p.Maturacao));
            Assert.Equal(nome + " B", listar(Etapa("Aprovação"), null).Single().Nome);
            Assert.Equal(nome + " A", listar(null, "2029").Single().Nome);

            var planilha = Planilha(Relatorios("RelatorioLandbankExportar").RelatorioLandbankExportar(null, null, null, "2028", new[] { responsavel.ToString() }), "RelatorioLandbank");
            // Columns 2, 8 and 9 hold the project name, the current stage and the maturation. Only
            // B matches the maturation filter passed to the export.
            Assert.Equal(new[] { nome + " B", "Aprovação", "2028" }, new[] { 2, 8, 9 }.Select(c => planilha.Cell(2, c).GetString()));
        }

        // J50: andamento dos projetos com linha do tempo, etapa a etapa; o filtro de etapa deixa os projetos que estão nela e só a coluna dela.
        [Fact]
        public void AndamentoPorEtapa()
        {
            var nome = Contexto.Unico("Andamento");
            var responsavel = NovoUsuario(nome.Replace(" ", "."), 1, 4);
            var status = Status(nome);
            long prospeccao = Etapa("Prospecção"), negociacao = Etapa("Negociação");
            var a = NovoProjeto(nome + " A", status, responsavel);
            var b = NovoProjeto(nome + " B", status, responsavel);
            // A project with no timeline does not appear in the progress report.
            NovoProjeto(nome + " sem linha do tempo", status, responsavel);
            Projeto("SalvarBaseline", "POST").SalvarBaseline(Baseline(prospeccao, new DateTime(2026, 3, 1), negociacao, new DateTime(2026, 6, 1)), a);
            // B has no baseline for the first stage, which the report shows as "Não se aplica".
            Projeto("SalvarBaseline", "POST").SalvarBaseline(Baseline(prospeccao, null, negociacao, new DateTime(2026, 7, 1)), b);

            var filtro = new FiltroRelatorioAndamentoProjetos { Usuarios = new[] { responsavel.ToString() } };
            var modelo = Contexto.Modelo<RelatorioAndamentoProjetosModel>(Relatorios("ListarDadosAndamentoProjetos").ListarDadosAndamentoProjetos(filtro));
            Assert.Equal(new[] { nome + " A|Normal,Normal", nome + " B|Não se aplica,Normal" },
                         modelo.ItensRelatorioAndamentoProjetos.Select(i => i.Projeto.Nome + "|" + string.Join(",", i.Etapas.Take(2).Select(e => e.StatusEtapa.Nome))));
            // Each item's stage list follows the same order as the report's stage columns.
            Assert.Equal(modelo.Etapas.Select(e => e.Id), modelo.ItensRelatorioAndamentoProjetos.First().Etapas.Select(e => e.Etapa.Id));

            filtro.EtapaId = negociacao;
            // With the stage filter set to Negociação, only B remains.
            Assert.Equal(nome + " B", Contexto.Modelo<RelatorioAndamentoProjetosModel>(Relatorios("ListarDadosAndamentoProjetos").ListarDadosAndamentoProjetos(filtro)).ItensRelatorioAndamentoProjetos.Single().Projeto.Nome);
            var planilha = Planilha(Relatorios("RelatorioAndamentoProjetosExportar").RelatorioAndamentoProjetosExportar(filtro), "RelatorioAndamentoProjetos");
            // After the six leading cells, the spreadsheet keeps only the four columns of the
            // filtered stage.
            Assert.Equal(new[] { "Negociação", "Negociação - Baseline", "Negociação - Previsão", "Negociação - Conclusão" }, Linha(planilha, 1).Skip(6));
            // Row 2 is B, and column 8 is the Negociação baseline column, holding the date saved
            // for B.
            Assert.Equal(new DateTime(2026, 7, 1), planilha.Cell(2, 8).GetDateTime());
        }
    }
}
