/*
 * Exercises the follow-up features of a project through ProjetoController actions and, for
 * permissions, the project service called directly. The features covered are following and
 * recommending, phases and cost centers, handover between departments, the chain of superiors and
 * contacts. Each test builds its own project with NovoProjeto from ProjetoTests and names taken
 * from Contexto.Unico, so lookups by name or login find only that test's rows. Results are checked
 * by unwrapping JSON properties such as Success, Data and Messages, or view models, and some
 * effects are counted with direct SQL.
 */
using System.Collections.Generic;
using System.Linq;
using Lansazo.AlphaBook.Controllers;
using Lansazo.AlphaBook.Dominio;
using Lansazo.AlphaBook.Dominio.DTO;
using Lansazo.AlphaBook.Dominio.DTO.Projeto;
using Lansazo.AlphaBook.Models.Home;
using Lansazo.AlphaBook.Servicos.Contratos;
using Lansazo.AlphaBook.Tests.Apoio;
using Resource.Services;
using Xunit;
using static Lansazo.AlphaBook.Tests.ProjetoTests;

namespace Lansazo.AlphaBook.Tests
{
    /// <summary>
    /// Projetos (J14-J17): seguidores e indicações, fases e centros de custo, passagem e contatos.
    /// </summary>
    public class ProjetoAcompanhamentoTests : Teste
    {
        /// <summary>
        /// Casts the ObterContador result to JsonResult and its Data to ContadorDto, so it only
        /// suits valid counter kinds; the failing counter case is read through Contexto.Valor
        /// instead.
        /// </summary>
        private static int Quantidade(long projetoId, TipoContador contador)
        {
            return ((ContadorDto)((System.Web.Mvc.JsonResult)Projeto("ObterContador", "POST").ObterContador(projetoId, contador)).Data).Quantidade;
        }

        /// <summary>
        /// Saves the user in department 1 through the admin controller, using the login as the
        /// name, then reads the new id back by login; the login must be unique for that lookup to
        /// find this row, and superior fills IdUsuarioSuperior so tests can build a chain.
        /// </summary>
        internal static int NovoUsuario(string login, int cargo, int? superior)
        {
            Contexto.Criar<AdminController>("SalvarUsuario", "POST").SalvarUsuario(new UsuarioDto
            {
                Login = login, Nome = login, DepartamentoId = 1, IdCargo = cargo, IdUsuarioSuperior = superior
            });
            return (int)Contexto.Escalar(string.Format("select id from usuario where login = '{0}'", login));
        }

        // J14: seguir e deixar de seguir, contadores, indicar a usuários (sem usuário, a mensagem).
        [Fact]
        public void SeguidoresContadoresEIndicacao()
        {
            var id = NovoProjeto(Contexto.Unico("Seguido"));
            // Passing false follows: Success true, Data true and Data2 1, the follower count after
            // the call.
            Assert.Equal(new object[] { true, true, 1 }, Valores(Projeto("Favoritar", "POST").Favoritar(id, false), "Success", "Data", "Data2"));
            // The current user, Administrador, is now the project's only follower.
            Assert.Equal("Administrador", Contexto.Modelo<IEnumerable<UsuarioDto>>(Projeto("ListarSeguidores").ListarSeguidores(id)).Single().Nome);
            Assert.Equal(1, Quantidade(id, TipoContador.Seguidores));
            // Passing true unfollows, so Data turns false and the count drops back to 0.
            Assert.Equal(new object[] { true, false, 0 }, Valores(Projeto("Favoritar", "POST").Favoritar(id, true), "Success", "Data", "Data2"));
            // The cast value 99 is rejected with a message rather than a count.
            Assert.Equal(new[] { "Contador não encontrado." }, (IEnumerable<string>)Contexto.Valor(Projeto("ObterContador", "POST").ObterContador(id, (TipoContador)99), "Messages"));

            var indicacao = new IndicarProjetoModel { ProjetoId = id, Usuarios = new[] { new UsuarioDto { Id = 1 } } };
            // Recommending to user 1 succeeds and leaves exactly one projeto_indicacao row for the
            // project.
            Assert.Equal(true, Contexto.Valor(Projeto("IndicarProjeto", "POST").IndicarProjeto(indicacao), "Success"));
            Assert.Equal(1, Contexto.Escalar("select count(*) from projeto_indicacao where projeto_id = " + id));
            // An empty user array fails validation with the Usuários message.
            indicacao.Usuarios = new UsuarioDto[0];
            Assert.Equal(new[] { "O campo Usuários deve ser selecionado." }, (IEnumerable<string>)Contexto.Valor(Projeto("IndicarProjeto", "POST").IndicarProjeto(indicacao), "Messages"));
        }

        /// <summary>
        /// Reads the named values from one result in the order given, so several JSON properties
        /// can be compared as one object array in a single assertion.
        /// </summary>
        private static object[] Valores(System.Web.Mvc.ActionResult resultado, params string[] nomes)
        {
            return nomes.Select(n => Contexto.Valor(resultado, n)).ToArray();
        }

        // J15: fases são projetos filhos com o status do pai; centros de custo incluídos, editados e listados.
        [Fact]
        public void FasesECentrosDeCusto()
        {
            var nome = Contexto.Unico("Pai");
            var id = NovoProjeto(nome);
            // The empty phase form defaults the responsible to user 1, the current user.
            Assert.Equal(1, Contexto.Modelo<FaseDto>(Projeto("FasesProjeto").FasesProjeto(id)).IdResponsavel);
            // Fase B is saved before Fase A, so the later ordered listing cannot be explained by
            // insertion order.
            Assert.Equal(true, Contexto.Valor(Projeto("SalvarFaseProjeto", "POST").SalvarFaseProjeto(new FaseProjetoDto { ProjetoPaiId = id, Nome = "Fase B" }), "Success"));
            Projeto("SalvarFaseProjeto", "POST").SalvarFaseProjeto(new FaseProjetoDto { ProjetoPaiId = id, Nome = "Fase A" });
            // A phase without a name is refused with the Nome message.
            var erro = Projeto("SalvarFaseProjeto", "POST").SalvarFaseProjeto(new FaseProjetoDto { ProjetoPaiId = id });
            Assert.Equal(new[] { "O campo Nome deve ser preenchido." }, (IEnumerable<string>)Contexto.Valor(erro, "Messages"));

            var fases = Contexto.Modelo<IEnumerable<FaseProjetoDto>>(Projeto("ListarFasesProjeto").ListarFasesProjeto(id, 0, 0, 1)).ToList();
            var status = Contexto.Modelo<DadosProjetoDTO>(Projeto("ObterDadosProjeto").ObterDadosProjeto(id)).NomeStatus;
            // Phases come back as A then B, and each carries the parent's status name.
            Assert.Equal(new[] { "Fase A|" + status, "Fase B|" + status }, fases.Select(f => f.Nome + "|" + f.NomeStatus));
            // After its phases exist, the parent is flagged as having child projects on the
            // project page.
            Assert.True(Contexto.Modelo<HomeModel>(Projeto("Index").Index(id)).Projetos.Single().PossuiProjetosFilhos);

            // CC-2 is saved first, with order 2 and a creation date; CC-1 follows with order 1
            // only.
            Projeto("SalvarCentroCusto", "POST").SalvarCentroCusto(new CentroCustoModel { Codigo = "CC-2", Ordem = 2, DataCriacao = "05/02/2026", Ativo = true }, id);
            Projeto("SalvarCentroCusto", "POST").SalvarCentroCusto(new CentroCustoModel { Codigo = "CC-1", Ordem = 1 }, id);
            var centros = Contexto.Modelo<IEnumerable<CentroCusto>>(Projeto("ListarCentroCusto").ListarCentroCusto(id, 0, 0, 1)).ToList();
            // The listing puts CC-1 first although it was saved second.
            Assert.Equal(new[] { "CC-1", "CC-2" }, centros.Select(c => c.Codigo));

            // centros[1] is CC-2, so the edit form comes back with the date string in the same
            // day/month/year form it was saved with.
            var edicao = Contexto.Modelo<CentroCustoModel>(Projeto("AdicionarCentroCusto").AdicionarCentroCusto(centros[1].Id));
            Assert.Equal("05/02/2026", edicao.DataCriacao);
            edicao.RazaoSocial = "SPE Ltda";
            // The loaded model keeps its id, so this save updates CC-2 instead of inserting; the
            // counter stays at 2.
            Projeto("SalvarCentroCusto", "POST").SalvarCentroCusto(edicao, id);
            Assert.Equal("SPE Ltda", Contexto.Modelo<CentroCustoModel>(Projeto("AdicionarCentroCusto").AdicionarCentroCusto(centros[1].Id)).RazaoSocial);
            Assert.Equal(2, Quantidade(id, TipoContador.CentrosCusto));
            // An empty cost center is refused for lacking a code.
            var semCodigo = Projeto("SalvarCentroCusto", "POST").SalvarCentroCusto(new CentroCustoModel(), id);
            Assert.Equal(new[] { "O campo Código deve ser preenchido." }, (IEnumerable<string>)Contexto.Valor(semCodigo, "Messages"));
        }

        // J16: a passagem pede destino diferente e considerações; leva o projeto ao destino, sem responsável.
        [Fact]
        public void PassagemLevaOProjetoAoOutroDepartamento()
        {
            var id = NovoProjeto(Contexto.Unico("Passagem"));
            var tela = Contexto.Modelo<PassagemModel>(Projeto("PassagemProjeto").PassagemProjeto(id));
            // Before handover, the owner and the current user are both user 1.
            Assert.Equal(new object[] { 1, 1 }, new object[] { tela.IdDonoProjeto, tela.IdUsuarioAtual });
            // Incorporação is the only destination department offered.
            Assert.Equal(new[] { "Incorporação" }, Contexto.Modelo<EfetuarPassagemModel>(Projeto("EfetuarPassagem").EfetuarPassagem()).Departamentos.Select(d => d.Text));

            // Department 1 is where the project already is, and considerations are missing, so
            // both messages come back together in this order.
            var erro = Projeto("SalvarPassagemProjeto", "POST").SalvarPassagemProjeto(new EfetuarPassagemModel { IdProjeto = id, IdDepartamento = 1 });
            Assert.Equal(new[] { "O projeto já está neste departamento: escolha outro.", "O campo Considerações deve ser preenchido." },
                         (IEnumerable<string>)Contexto.Valor(erro, "Messages"));

            var ok = Projeto("SalvarPassagemProjeto", "POST").SalvarPassagemProjeto(new EfetuarPassagemModel { IdProjeto = id, IdDepartamento = 2, Consideracoes = "Aprovado", Pendencias = "Certidões" });
            // This action reports with a lowercase success key, unlike the other actions checked
            // here.
            Assert.Equal(true, Contexto.Valor(ok, "success"));

            var depois = Contexto.Modelo<PassagemModel>(Projeto("PassagemProjeto").PassagemProjeto(id));
            // After handover the project has no owner, and one consideration records
            // origin>destination with its text and pendency.
            Assert.Equal(new object[] { null, "Aquisição de Terrenos>Incorporação|Aprovado|Certidões" },
                         new object[] { depois.IdDonoProjeto, depois.Consideracoes.Select(c => c.DepartamentoOrigem + ">" + c.DepartamentoDestino + "|" + c.Consideracao + "|" + c.Pendencia).Single() });
            Assert.Single(Contexto.Modelo<IEnumerable<ConsideracaoPassagemDto>>(Projeto("ListarPassagemProjeto").ListarPassagemProjeto(id, 1, 10)));
            Assert.Equal("Incorporação", Contexto.Modelo<DadosProjetoDTO>(Projeto("ObterDadosProjeto").ObterDadosProjeto(id)).NomeDepartamento);
        }

        // J16/J17: altera o projeto o responsável e quem está acima dele na cadeia de superiores.
        [Fact]
        public void SuperioresDoResponsavelPodemAlterar()
        {
            // Spaces become dots so the unique name can be used as a login.
            var nome = Contexto.Unico("cadeia").Replace(" ", ".");
            // The manager reports to user 1, the analyst to the manager, and the third user to
            // user 1, outside the analyst's chain.
            var gerente = NovoUsuario(nome + ".g", 2, 1);
            var analista = NovoUsuario(nome + ".a", 4, gerente);
            var outro = NovoUsuario(nome + ".o", 4, 1);
            var edicao = Contexto.Modelo<DadosProjetoDTO>(Projeto("EditarDadosProjeto").EditarDadosProjeto(NovoProjeto(nome)));
            // The analyst becomes the responsible, which sets up the chain that is checked below.
            edicao.UsuarioResponsavelId = analista;
            Projeto("SalvarDadosProjeto", "POST").SalvarDadosProjeto(edicao);

            using (var servico = new Client<IServicoProjeto>())
                Assert.Equal(new[] { true, true, false }, new[] { analista, gerente, outro }.Select(u => servico.Proxy.ObterPermissaoAlteracao(edicao.Id, u)));
            // User 1 is the manager's superior, so the current user counts as above the
            // responsible.
            Assert.True(Contexto.Modelo<PassagemModel>(Projeto("PassagemProjeto").PassagemProjeto(edicao.Id)).UsuarioEhSuperior);
        }

        // J17: associa contatos, marca o principal (só de contato associado), lista o principal primeiro e dissocia.
        [Fact]
        public void ContatosPrincipaisDoProjeto()
        {
            var nome = Contexto.Unico("Contato");
            var id = NovoProjeto(nome);
            // The two contacts are inserted directly, B in city 1 (São Paulo) and A in city 6
            // (Jundiaí), as the listing below confirms.
            Contexto.Sql(string.Format("insert into contato (nome, cidade_id) values ('{0} B', 1), ('{0} A', 6)", nome));
            var b = Contexto.Escalar(string.Format("select id from contato where nome = '{0} B'", nome));
            var a = Contexto.Escalar(string.Format("select id from contato where nome = '{0} A'", nome));

            Assert.True(Contexto.Modelo<bool>(Projeto("ContatosProjeto").ContatosProjeto(id)));
            Assert.Equal(true, Contexto.Valor(Projeto("AssociarContato", "POST").AssociarContato(a, id), "Success"));
            Projeto("AssociarContato", "POST").AssociarContato(b, id);
            // B is marked principal only after it has been associated.
            Projeto("SalvarContatoMaster", "POST").SalvarContatoMaster(b, id);
            var lista = Contexto.Modelo<IEnumerable<ContatoDto>>(Projeto("ListarContatos").ListarContatos(id, 1));
            // The principal B is listed first, even though A was associated earlier and its name
            // sorts first.
            Assert.Equal(new[] { nome + " B|True|São Paulo", nome + " A|False|Jundiaí" }, lista.Select(c => c.Nome + "|" + c.Principal + "|" + c.Cidade));
            Assert.Equal(2, Quantidade(id, TipoContador.Contatos));

            Projeto("DissociarContato", "POST").DissociarContato(b, id);
            Assert.Equal(new[] { nome + " A" }, Contexto.Modelo<IEnumerable<ContatoDto>>(Projeto("ListarContatos").ListarContatos(id, 1)).Select(c => c.Nome));
            // Once B is dissociated, marking it principal fails because it is no longer a contact
            // of the project.
            var erro = Projeto("SalvarContatoMaster", "POST").SalvarContatoMaster(b, id);
            Assert.Equal(new[] { "Contato do projeto não encontrado." }, (IEnumerable<string>)Contexto.Valor(erro, "Messages"));

            // 16 por página: com mais 16 contatos, a segunda página traz o 17º.
            Contexto.Sql(string.Format("with c as (insert into contato (nome) select '{0} C' || n from generate_series(1, 16) n returning id) insert into projeto_contato (projeto_id, contato_id) select {1}, id from c", nome, id));
            // A remains associated, so the 16 inserted rows make 17 contacts and page 2 holds one.
            Assert.Single(Contexto.Modelo<IEnumerable<ContatoDto>>(Projeto("ListarContatos").ListarContatos(id, 2)));
        }
    }
}
