/*
 * Drives HomeController, plus some Projeto, Usuario and Admin actions, for the signed-in user.
 * Each controller comes from Contexto.Criar with an action name and HTTP method, and each result
 * is read through Contexto.Modelo, Contexto.Valor or reflection over anonymous JSON items. Test
 * data is created through the same controllers or through the ProjetoTests and ContatoTests
 * helpers and is named with Contexto.Unico, so the assertions can filter on those names. User 1 is
 * changed by SQL and by uploads and is treated as the user the controllers act for, so these tests
 * share that row's state.
 */
using System.Collections.Generic;
using System.Linq;
using System.Web.Mvc;
using Lansazo.AlphaBook.Controllers;
using Lansazo.AlphaBook.Dominio;
using Lansazo.AlphaBook.Dominio.DTO;
using Lansazo.AlphaBook.Models.Home;
using Lansazo.AlphaBook.Tests.Apoio;
using Xunit;

namespace Lansazo.AlphaBook.Tests
{
    /// <summary>
    /// Página inicial e dados do próprio usuário (J02-J08): carrossel, clima, dados gerais e cidade
    /// base, CEP, foto de perfil, contato associado e buscas de usuários.
    /// </summary>
    public class HomeTests : Teste
    {
        private static HomeController Home(string acao, string metodo = "GET")
        {
            return Contexto.Criar<HomeController>(acao, metodo);
        }

        private static List<string> Nomes(ActionResult resultado)
        {
            // Reads the project names from the HomeModel in the result; Index, ObterProjeto and
            // ObterCarrosselHome results all go through this.
            return Contexto.Modelo<HomeModel>(resultado).Projetos.Select(p => p.Nome).ToList();
        }

        private static object Item(ActionResult resultado, string campo)
        {
            // The controllers put an anonymous object under "retorno"; if the requested property
            // is missing, GetProperty returns null and the next call throws NullReferenceException
            // instead of failing an assertion.
            var retorno = Contexto.Valor(resultado, "retorno");
            return retorno.GetType().GetProperty(campo).GetValue(retorno, null);
        }

        /// <summary>
        /// Cria o usuário pela administração e devolve o id dele.
        /// </summary>
        private static int Usuario(string login, string email, long departamento, int cargo)
        {
            // SalvarUsuario's result is ignored, so the new id is read back by login; the
            // department and cargo ids decide which user searches find this user later.
            Contexto.Criar<AdminController>("SalvarUsuario", "POST").SalvarUsuario(new UsuarioDto
            {
                Login = login, Nome = login, Sobrenome = "Teste", Email = email, DepartamentoId = departamento, IdCargo = cargo
            });
            return (int)Contexto.Escalar(string.Format("select id from usuario where login = '{0}'", login));
        }

        // J02: a página inicial lista os projetos do usuário (com as fases) e os links; o carrossel
        // filtra; um projeto de outro departamento não abre pela página inicial.
        [Fact]
        public void PaginaInicialECarrossel()
        {
            // Every row this test creates carries this name, and the carousel calls pass it as a
            // filter.
            var nome = Contexto.Unico("Home");
            var status = ProjetoTests.Status(nome);
            var alfa = ProjetoTests.CriarProjeto(nome + " Alfa", status, 4);
            var beta = ProjetoTests.CriarProjeto(nome + " Beta", ProjetoTests.Status(nome + " B"), 2);
            // The phase points at Alfa through ProjetoPaiId and later appears as Alfa's only child
            // project.
            Contexto.Criar<ProjetoController>("SalvarFaseProjeto", "POST").SalvarFaseProjeto(new Dominio.DTO.Projeto.FaseProjetoDto { ProjetoPaiId = alfa, Nome = nome + " Fase" });
            Contexto.Criar<AdminController>("SalvarLink", "POST").SalvarLink(new LinkDto { Nome = nome, Url = "http://link.example/", IconeId = 1 });

            var home = Contexto.Modelo<HomeModel>(Home("Index").Index(null));
            Assert.Contains(nome + " Beta", home.Projetos.Select(p => p.Nome));
            // Single throws if Alfa has zero or more than one child, so this also proves that the
            // phase is the only one.
            Assert.Equal(nome + " Fase", home.Projetos.Single(p => p.Id == alfa).ProjetosFilhos.Single().Nome);
            Assert.Contains(nome, home.Links.Select(l => l.Nome));
            // ObterProjeto(beta) narrows the home model to Beta alone.
            Assert.Equal(new[] { nome + " Beta" }, Nomes(Home("ObterProjeto").ObterProjeto(beta)));

            var carrossel = Contexto.Criar<ProjetoController>("ObterCarrosselHome");
            // Passing status, state "PR" and the name with 1 as the last argument leaves only
            // Alfa.
            Assert.Equal(new[] { nome + " Alfa" }, Nomes(carrossel.ObterCarrosselHome(status.ToString(), "PR", nome, 1)));
            // Here the action returns null, not a model with an empty list.
            Assert.Null(carrossel.ObterCarrosselHome(null, "RJ", nome, 2));
            Contexto.Criar<ProjetoController>("Favoritar", "POST").Favoritar(beta, false);
            // After Favoritar(beta, false), the call with no status or state and 2 as the last
            // argument yields Beta alone.
            Assert.Equal(new[] { nome + " Beta" }, Nomes(carrossel.ObterCarrosselHome(null, null, nome, 2)));

            Assert.Equal(new[] { nome + " Alfa" }, Nomes(Home("Index").Index(alfa)));
            // Hands Alfa over to department 2; after that, Index(alfa) gives a model whose
            // ProjetoId is null.
            Contexto.Criar<ProjetoController>("SalvarPassagemProjeto", "POST").SalvarPassagemProjeto(new EfetuarPassagemModel { IdProjeto = alfa, IdDepartamento = 2, Consideracoes = "Ok", Pendencias = "Nada" });
            Assert.Null(Contexto.Modelo<HomeModel>(Home("Index").Index(alfa)).ProjetoId);
        }

        // J03 e J04: a cidade base (o estado é obrigatório e a cidade tem de ser dele) e o clima
        // do projeto, da cidade base ou da cidade padrão; cidade sem leitura, clima só com a cidade.
        [Fact]
        public void CidadeBaseEClima()
        {
            var nome = Contexto.Unico("Sem clima");
            var cidade = ContatoTests.Cidade(nome, "SP");
            // The autocomplete returns city ids; the same name under "RJ" finds nothing, so the
            // search is also filtered by state.
            Assert.Equal(new object[] { cidade }, Cidades(nome, "SP"));
            Assert.Empty(Cidades(nome, "RJ"));

            // With only the state set, the "obrigatorio" flag comes back false.
            Assert.Equal(false, Contexto.Valor(Home("SalvarDadosUsuario", "POST").SalvarDadosUsuario(new DadosGeraisUsuarioDto { UF = "SP" }), "obrigatorio"));
            Assert.Equal(new List<string> { "O campo Estado deve ser selecionado." },
                         Contexto.Valor(Home("SalvarDadosUsuario", "POST").SalvarDadosUsuario(new DadosGeraisUsuarioDto { Cidade = cidade }), "erros"));
            // A city from SP combined with UF "RJ" is refused.
            Assert.Equal(false, Contexto.Valor(Home("SalvarDadosUsuario", "POST").SalvarDadosUsuario(new DadosGeraisUsuarioDto { Cidade = cidade, UF = "RJ" }), "sucess"));

            // Clears user 1's base city so the weather falls back to the default city.
            Contexto.Sql("update usuario set cidade_base_id = null where id = 1");
            Assert.Equal("São Paulo", Clima(null).Cidade);

            // City 2 with "RJ" is accepted and becomes the base city, which the reload below shows
            // as "Rio de Janeiro".
            Assert.Equal(true, Contexto.Valor(Home("SalvarDadosUsuario", "POST").SalvarDadosUsuario(new DadosGeraisUsuarioDto { Cidade = 2, UF = "RJ" }), "obrigatorio"));
            var dados = (DadosGeraisUsuarioDto)((PartialViewResult)Home("CarregarDadosGeraisUsuario").CarregarDadosGeraisUsuario()).Model;
            Assert.Equal("Rio de Janeiro", dados.CidadeAutocomplete);
            var clima = Clima(null);
            // The items are compared as objects, so the types must match exactly: 29m is a decimal
            // and 65 an int, and an int 29 would not equal a decimal temperature.
            Assert.Equal(new object[] { "Rio de Janeiro", "céu limpo", 29m, 65 }, new object[] { clima.Cidade, clima.Descricao, clima.Temperatura, clima.Umidade });

            // A project placed in the new city, which has no weather reading, shows the city's
            // name but a null temperature.
            var semLeitura = Clima(ProjetoTests.CriarProjeto(nome, ProjetoTests.Status(nome), cidade));
            Assert.Equal(new object[] { nome, null }, new object[] { semLeitura.Cidade, semLeitura.Temperatura });
        }

        private static IEnumerable<object> Cidades(string chave, string uf)
        {
            // Each JSON item is anonymous, so its "value" property is read by reflection.
            return ((IEnumerable<object>)((JsonResult)Home("ListarCidadesAutocomplete", "POST").ListarCidadesAutocomplete(chave, uf)).Data)
                .Select(c => c.GetType().GetProperty("value").GetValue(c, null));
        }

        private static Clima Clima(long? projetoId)
        {
            var clima = (Clima)((PartialViewResult)Home("ObterClima").ObterClima(projetoId)).Model;
            // Every weather check therefore also requires that the permission flag is set.
            Assert.True(clima.TemPermissao);
            return clima;
        }

        // J05: o endereço do CEP pelo serviço dos Correios, com o id da cidade; CEP desconhecido, vazio.
        [Fact]
        public void EnderecoPorCep()
        {
            // The postal code is sent as a five-digit part and a three-digit complement.
            var endereco = Home("ObterEndereco").ObterEndereco(new EnderecoDto { noCep = "01310", noCepComplemento = "100" });
            Assert.Equal(new object[] { "Avenida Paulista", "Bela Vista", "São Paulo", "SP", 1 },
                         new[] { "Logradouro", "Bairro", "Cidade", "UF", "CidadeId" }.Select(c => Item(endereco, c)));

            var desconhecido = Home("ObterEndereco").ObterEndereco(new EnderecoDto { noCep = "99999", noCepComplemento = "999" });
            // For an unknown code the city is null and CidadeId is 0, which is the int default.
            Assert.Equal(new object[] { null, 0 }, new[] { "Cidade", "CidadeId" }.Select(c => Item(desconhecido, c)));
        }

        // J06: a foto enviada fica no banco e aparece no perfil; sem foto, a imagem padrão; arquivo vazio, a mensagem.
        [Fact]
        public void FotoDePerfil()
        {
            var conteudo = new byte[] { 137, 80, 78, 71, 1, 2, 3 };
            // The upload result reports success under the "success" key.
            Assert.Equal(true, Contexto.Valor(Home("Upload", "POST").Upload(new ArquivoPostado("perfil.png", conteudo)), "success"));
            var foto = (FileContentResult)Home("CarregarFotoPerfil").CarregarFotoPerfil(1);
            // The stored photo must come back byte for byte, with the file name it was uploaded
            // with.
            Assert.Equal(new object[] { conteudo, "image/png", "perfil.png" }, new object[] { foto.FileContents, foto.ContentType, foto.FileDownloadName });
            var home = Home("ObterFotoPerfil");
            // When the user has a photo, the profile URL points at CarregarFotoPerfil with that
            // user's id.
            Assert.Contains("/Home/CarregarFotoPerfil?usuarioId=1", home.ObterFotoPerfil(1, null, null, home.Url).ToString());

            // Spaces are removed from the unique name so it can be used as a login.
            var semFoto = Usuario(Contexto.Unico("sem.foto").Replace(" ", ""), null, 1, 4);
            Assert.Null(Home("CarregarFotoPerfil").CarregarFotoPerfil(semFoto));
            Assert.Contains("/Content/img/usuario.jpg", home.ObterFotoPerfil(semFoto, null, null, home.Url).ToString());
            // With false as the third argument, a different default image replaces the usual one.
            Assert.Contains("/Content/img/img-sem-responsavel.png", home.ObterFotoPerfil(semFoto, null, false, home.Url).ToString());

            // A zero-length file is refused with a message instead of being stored.
            Assert.Equal("O campo Arquivo deve ser selecionado.", Contexto.Valor(Home("Upload", "POST").Upload(new ArquivoPostado("vazio.png", new byte[0])), "errorMessage"));
        }

        // J07 e J04: associa um contato ao usuário (um contato é de um usuário só); os dados gerais
        // mostram os telefones dele.
        [Fact]
        public void AssociaContatoAoUsuario()
        {
            Assert.Equal("~/Views/Usuario/Modal/ModalContatos.cshtml", ((PartialViewResult)Home("ModalAssociarContato").ModalAssociarContato()).ViewName);
            var nome = Contexto.Unico("Meu contato");
            var categoria = ContatoTests.Categoria(nome);
            var meu = ContatoTests.Salvar(new ContatoModel
            {
                NomeContato = nome, IdTipoContato = categoria,
                Telefones = new[] { new TelefoneDTO { IdTipoTelefone = 1, DDD = "11", Numero = "33334444" }, new TelefoneDTO { IdTipoTelefone = 3, DDD = "11", Numero = "988887777" } }
            });
            // The second contact is tied to another user directly with SQL, so AssociarContato
            // must refuse it.
            var deOutro = ContatoTests.Salvar(new ContatoModel { NomeContato = nome + " outro", IdTipoContato = categoria });
            Contexto.Sql(string.Format("update usuario set contato_id = {0} where id = {1}", deOutro, Usuario(Contexto.Unico("outro").Replace(" ", ""), null, 1, 4)));

            var lista = Home("ListarContatos").ListarContatos(new FiltroContatoModel { TermoBusca = nome, Pagina = 1 });
            // The term also matches the contact whose name ends in " outro", yet only the unlinked
            // contact is expected in the list.
            Assert.Equal(new[] { nome }, Contexto.Modelo<IEnumerable<ContatoDto>>(lista).Select(c => c.Nome));

            Assert.Equal(new List<string> { "O campo Contato deve ser selecionado." }, Contexto.Valor(Home("AssociarContato", "POST").AssociarContato(null), "erros"));
            Assert.Equal(new List<string> { "Este contato já está associado a outro usuário." }, Contexto.Valor(Home("AssociarContato", "POST").AssociarContato(deOutro), "erros"));
            Assert.Equal(true, Contexto.Valor(Home("AssociarContato", "POST").AssociarContato(meu), "sucess"));

            var dados = (DadosGeraisUsuarioDto)((PartialViewResult)Home("CarregarDadosGeraisUsuario").CarregarDadosGeraisUsuario()).Model;
            // Phone type 1 becomes the work number and type 3 the mobile; the eight-digit
            // "33334444" is shown as "3333-4444" and the nine-digit "988887777" as "98888-7777".
            Assert.Equal(new[] { nome, "(11) 3333-4444", "(11) 98888-7777" }, new[] { dados.NomeContato, dados.TelefoneComercial, dados.TelefoneCelular });
        }

        // J08: buscas de usuários por nome e cargo (o departamento do usuário, sem ele) e por
        // e-mail (só o departamento); a consulta de permissão.
        [Fact]
        public void BuscasDeUsuariosEPermissao()
        {
            // Trimming leaves only the unique part, which both the logins and the e-mails contain.
            var sufixo = Contexto.Unico("").Trim();
            // Department 1 and cargo 2; the second user is in department 2 with cargo 6.
            var gerente = Usuario("gerente" + sufixo, "gerente" + sufixo + "@teste.example", 1, 2);
            Usuario("incorporacao" + sufixo, "incorporacao" + sufixo + "@teste.example", 2, 6);
            var usuarios = Contexto.Criar<UsuarioController>("ListarPorNomeCargo");

            // Each item is "id|first name last name", and only the department 1 user matches the
            // suffix.
            Assert.Equal(new object[] { gerente + "|gerente" + sufixo + " Teste" }, (IEnumerable<string>)((JsonResult)usuarios.ListarPorNomeCargo(sufixo)).Data);
            Assert.Contains(gerente + "|gerente" + sufixo + " Teste", (IEnumerable<string>)((JsonResult)usuarios.ListarPorNomeCargo("Gerente")).Data);
            // No user created here holds a cargo matching "Administrador", and the list comes back
            // empty.
            Assert.Empty((IEnumerable<string>)((JsonResult)usuarios.ListarPorNomeCargo("Administrador")).Data);

            var emails = ((IEnumerable<object>)Contexto.Criar<UsuarioController>("ListarEmails").ListarEmails(sufixo).Data).Select(e => e.GetType().GetProperty("id").GetValue(e, null));
            // E-mail items carry "id|e-mail" in their "id" property.
            Assert.Equal(new object[] { gerente + "|gerente" + sufixo + "@teste.example" }, emails);

            var permissao = Contexto.Criar<UsuarioController>("UsuarioPossuiPermissao");
            Assert.Equal(true, Contexto.Valor(permissao.UsuarioPossuiPermissao(Secao.Portal, Funcionalidade.Aba_Planejamento_Clima, Acao.Visualizar), "Retorno"));
            // Acao cast from 9 is expected to answer false where Visualizar answers true.
            Assert.Equal(false, Contexto.Valor(permissao.UsuarioPossuiPermissao(Secao.Portal, Funcionalidade.Aba_Planejamento_Clima, (Acao)9), "Retorno"));
        }
    }
}
