/*
 * Tests the project data screens on ProjetoController: create, view, edit, header, page, xlsx
 * export, land and registrations, responsible search, and change histories. It also provides
 * static helpers that the other project test classes import. Status creates a status through the
 * admin controller, CriarProjeto saves a project with it and reads the id back by name, and
 * NovoProjeto chains the two with a fresh status. The lookups match on names, so callers pass
 * names from Contexto.Unico to keep them unique.
 */
using System.Collections.Generic;
using System.Linq;
using System.Web.Mvc;
using ClosedXML.Excel;
using Lansazo.AlphaBook.Controllers;
using Lansazo.AlphaBook.Dominio;
using Lansazo.AlphaBook.Dominio.DTO;
using Lansazo.AlphaBook.Dominio.DTO.Projeto;
using Lansazo.AlphaBook.Models.Home;
using Lansazo.AlphaBook.Tests.Apoio;
using Xunit;

namespace Lansazo.AlphaBook.Tests
{
    /// <summary>
    /// Projetos (J11-J13): dados, exportação, terreno, responsáveis e históricos.
    /// </summary>
    public class ProjetoTests : Teste
    {
        public static ProjetoController Projeto(string acao, string metodo = "GET")
        {
            // Builds the controller for the given action and HTTP method, with GET as the default.
            return Contexto.Criar<ProjetoController>(acao, metodo);
        }

        /// <summary>
        /// Um status novo do departamento dado, pela administração.
        /// </summary>
        public static long Status(string nome, long departamento = 1)
        {
            // The id is read back by name, so two statuses with the same name would make the
            // lookup ambiguous.
            Contexto.Criar<AdminController>("SalvarStatusProjeto", "POST").SalvarStatusProjeto(new StatusProjetoDto { Nome = nome, DepartamentoId = departamento });
            return Contexto.Escalar(string.Format("select id from status_projeto where nome = '{0}'", nome));
        }

        /// <summary>
        /// Cria o projeto pela tela e devolve o id dele.
        /// </summary>
        public static long CriarProjeto(string nome, long statusId, int? cidadeId = 1)
        {
            // The code is "C-" plus the name's hash, and the state is SP with city 1 by default;
            // asserting Success stops a failed save here, instead of at the lookup.
            var r = Projeto("SalvarDadosProjeto", "POST").SalvarDadosProjeto(new DadosProjetoDTO { Nome = nome, Codigo = "C-" + nome.GetHashCode(), StatusId = statusId, CidadeId = cidadeId, EstadoId = "SP" });
            Assert.Equal(true, Contexto.Valor(r, "Success"));
            return Contexto.Escalar(string.Format("select id from projeto where nome = '{0}'", nome));
        }

        /// <summary>
        /// Um projeto novo, com um status novo do departamento 1.
        /// </summary>
        public static long NovoProjeto(string nome, int? cidadeId = 1)
        {
            // Each project gets a brand-new status in department 1, the default of Status.
            return CriarProjeto(nome, Status(Contexto.Unico("Status")), cidadeId);
        }

        /// <summary>
        /// O id de uma etapa da linha do tempo (as do seed), pelo nome.
        /// </summary>
        public static long Etapa(string nome)
        {
            return Contexto.Escalar(string.Format("select id from etapa where nome = '{0}'", nome));
        }

        /// <summary>
        /// As mensagens de uma resposta JSON de erro (Messages).
        /// </summary>
        public static IEnumerable<string> Mensagens(ActionResult r)
        {
            // Shared by the tests that compare validation errors as an ordered list of strings.
            return (IEnumerable<string>)Contexto.Valor(r, "Messages");
        }

        // J11: inclui, mostra, edita, cabeçalho, página do projeto e a planilha dos dados.
        [Fact]
        public void ProjetoIncluiMostraEditaEExporta()
        {
            var nome = Contexto.Unico("Projeto");
            var status = Status(nome + " A");
            var inclusao = Contexto.Modelo<DadosProjetoDTO>(Projeto("IncluirProjeto").IncluirProjeto());
            // A status that was just created is offered on the inclusion form.
            Assert.Contains(inclusao.StatusProjeto, s => s.Id == status);
            // The state list has 27 entries.
            Assert.Equal(27, inclusao.UFs.Count());

            var id = CriarProjeto(nome, status);
            var dados = Contexto.Modelo<DadosProjetoDTO>(Projeto("ObterDadosProjeto").ObterDadosProjeto(id));
            // The responsible's name is trimmed before comparing, and the default city 1 shows as
            // São Paulo in the department Aquisição de Terrenos.
            Assert.Equal(new object[] { nome, nome + " A", "Administrador AlphaBook", "São Paulo", "Aquisição de Terrenos", true },
                         new object[] { dados.Nome, dados.NomeStatus, dados.NomeResponsavel.Trim(), dados.NomeCidade, dados.NomeDepartamento, dados.PermitidoAlteracao });

            var edicao = Contexto.Modelo<DadosProjetoDTO>(Projeto("EditarDadosProjeto").EditarDadosProjeto(id));
            edicao.Nome = nome + " II";
            // Clearing the city is saved as null, so the header shows no city name.
            edicao.CidadeId = null;
            Projeto("SalvarDadosProjeto", "POST").SalvarDadosProjeto(edicao);
            var cabecalho = Contexto.Modelo<DadosProjetoDTO>(Projeto("ObterCabecalhoProjeto").ObterCabecalhoProjeto(id));
            Assert.Equal(new[] { nome + " II", null }, new[] { cabecalho.Nome, cabecalho.NomeCidade });

            var pagina = Contexto.Modelo<HomeModel>(Projeto("Index").Index(id));
            Assert.Equal(nome + " II", pagina.Projetos.Single().Nome);
            // Editing the project adds no timeline post for it.
            Assert.DoesNotContain(pagina.Timeline.Posts, p => p.ProjetoId == id);

            var arquivo = (FileStreamResult)Projeto("ObterRelatorioDadosProjeto").ObterRelatorioDadosProjeto(id, "X1");
            // The file name ends with the second argument passed to the export.
            Assert.Equal("DadosProjeto-X1.xlsx", arquivo.FileDownloadName);
            using (var pasta = new XLWorkbook(arquivo.FileStream))
                Assert.Equal(nome + " II", pasta.Worksheet(1).Cell(1, 2).GetString());
        }

        // J11: nome e status obrigatórios; a planilha de um projeto que não existe dá a mensagem.
        [Fact]
        public void ProjetoInvalidoDevolveMensagens()
        {
            // A name of a single space counts as empty, and the name message comes before the
            // status message.
            var r = Projeto("SalvarDadosProjeto", "POST").SalvarDadosProjeto(new DadosProjetoDTO { Nome = " " });
            Assert.Equal(new[] { "O campo Nome deve ser preenchido.", "O campo Status deve ser selecionado." }, (IEnumerable<string>)Contexto.Valor(r, "Messages"));

            var relatorio = Projeto("ObterRelatorioDadosProjeto").ObterRelatorioDadosProjeto(0, "X");
            // Id 0 matches no project, so the export answers with a message instead of a file.
            Assert.Equal(new[] { "Projeto não encontrado." }, (IEnumerable<string>)Contexto.Valor(relatorio, "Messages"));
        }

        // J12: grava o terreno com matrículas (a linha em branco fica de fora); matrícula sem número é recusada.
        [Fact]
        public void TerrenoGravaEMostraMatriculas()
        {
            var id = CriarProjeto(Contexto.Unico("Terreno"), Status(Contexto.Unico("Status")));
            var modelo = Contexto.Modelo<DadosTerrenoModel>(Projeto("ObterDadosTerreno").ObterDadosTerreno(id));
            modelo.Logradouro = "Rua A";
            modelo.CidadeId = 6;
            modelo.CidadeSecundariaId = 5;
            modelo.AreaTotal = 1500.5m;
            // The empty second registration is dropped on save, leaving one.
            modelo.Matriculas = new[] { new Matricula { Numero = "111", Cartorio = "1º CRI", Area = 700 }, new Matricula() };
            Assert.Equal(true, Contexto.Valor(Projeto("SalvarDadosTerreno", "POST").SalvarDadosTerreno(modelo), "Success"));

            var salvo = Contexto.Modelo<DadosTerrenoModel>(Projeto("ObterDadosTerreno").ObterDadosTerreno(id));
            // City 6 reads back as Jundiaí and secondary city 5 as Campinas.
            Assert.Equal(new object[] { "Rua A", "Jundiaí", "Campinas", 1500.5m, "111|1º CRI" },
                         new object[] { salvo.Logradouro, salvo.Cidade, salvo.CidadeSecundaria, salvo.AreaTotal, salvo.Matriculas.Single().Numero + "|" + salvo.Matriculas.Single().Cartorio });

            // A registration that has a registry office but no number is refused.
            salvo.Matriculas = new[] { new Matricula { Cartorio = "2º CRI" } };
            var erro = Projeto("SalvarDadosTerreno", "POST").SalvarDadosTerreno(salvo);
            Assert.Equal(new[] { "O campo Número da matrícula deve ser preenchido." }, (IEnumerable<string>)Contexto.Valor(erro, "Messages"));
        }

        // J13: responsáveis do departamento pelo termo; salvar registra os históricos de nome, responsável e status.
        [Fact]
        public void HistoricosRegistramAsMudancas()
        {
            var nome = Contexto.Unico("Historico");
            var statusA = Status(nome + " A");
            var statusB = Status(nome + " B");
            var id = CriarProjeto(nome, statusA);

            // The partial term "administ" finds only Administrador.
            Assert.Equal("Administrador", Contexto.Modelo<IEnumerable<UsuarioDto>>(Projeto("ListarUsuariosResponsaveis").ListarUsuariosResponsaveis(null, "administ")).Single().Nome);

            var edicao = Contexto.Modelo<DadosProjetoDTO>(Projeto("EditarDadosProjeto").EditarDadosProjeto(id));
            edicao.Nome = nome + " novo";
            edicao.StatusId = statusB;
            Projeto("SalvarDadosProjeto", "POST").SalvarDadosProjeto(edicao);
            // Saving the same values a second time adds no history entries, so each list below
            // holds one entry per real change.
            Projeto("SalvarDadosProjeto", "POST").SalvarDadosProjeto(edicao);

            var nomes = Contexto.Modelo<IEnumerable<HistoricoProjetoDto>>(Projeto("ListarHistoricoNomeProjeto").ListarHistoricoNomeProjeto(id, 0, 1, 1));
            // With these arguments, the name history lists the new name before the original.
            Assert.Equal(new[] { nome + " novo", nome }, nomes.Select(h => h.Valor));
            var status = Contexto.Modelo<IEnumerable<HistoricoProjetoDto>>(Projeto("ListarHistoricoStatusProjeto").ListarHistoricoStatusProjeto(id, 1, 0, 1));
            // With these arguments, the status history lists A before B.
            Assert.Equal(new[] { nome + " A", nome + " B" }, status.Select(h => h.Valor));
            var responsaveis = Contexto.Modelo<IEnumerable<HistoricoProjetoDto>>(Projeto("ListarHistoricoReponsavelProjeto").ListarHistoricoReponsavelProjeto(id, 0, 0, 1));
            // The responsible never changed, so only the entry recorded at creation remains.
            Assert.Equal("Administrador AlphaBook", responsaveis.Single().Valor.Trim());
        }
    }
}
