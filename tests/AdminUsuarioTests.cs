/*
 * Tests the admin controller's user maintenance, access profiles and admin-only gate against the
 * shared test database. Each controller comes from Contexto.Criar, which runs its authorization
 * filters before the action is called. Salvar inserts a user and reads it back, so the tests can
 * build a small chain of superiors before checking listing, editing and the superior choices. Two
 * tests change database state (a profile permission, and the administrator flag of user 1) and put
 * it back in finally blocks, so later tests still run as an authorized administrator.
 */
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using Lansazo.AlphaBook.Controllers;
using Lansazo.AlphaBook.Dominio;
using Lansazo.AlphaBook.Dominio.DTO;
using Lansazo.AlphaBook.Dominio.DTO.Admin.PerfilAcesso;
using Lansazo.AlphaBook.Models.Admin;
using Lansazo.AlphaBook.Models.Admin.PerfilAcesso;
using Lansazo.AlphaBook.Tests.Apoio;
using Xunit;

namespace Lansazo.AlphaBook.Tests
{
    public class AdminUsuarioTests : Teste
    {
        /// <summary>
        /// Saves a new user through the POST action and returns it as stored, with the Id the
        /// database gave it. Both Salvou and Incluso must be true, so a rejected save fails here
        /// rather than in the caller. Single throws unless searching for that login finds exactly
        /// one user.
        /// </summary>
        private static UsuarioDto Salvar(string login, int cargo, int? superior = null)
        {
            var resultado = Contexto.Criar<AdminController>("SalvarUsuario", "POST").SalvarUsuario(new UsuarioDto
            {
                Login = login, Nome = "Nome " + login, Sobrenome = "Teste", DepartamentoId = 1, IdCargo = cargo, IdUsuarioSuperior = superior
            });
            Assert.True((bool)Contexto.Valor(resultado, "Salvou"));
            Assert.True((bool)Contexto.Valor(resultado, "Incluso"));
            return PesquisaUsuarioModel.CriarModel(new PesquisaUsuarioModel { termo = login, pagina = 1 }).Single();
        }

        // J54: inclui, lista, edita e escolhe superiores; o superior não pode ser um subordinado do usuário editado.
        [Fact]
        public void UsuariosSaoIncluidosListadosEEditados()
        {
            // The manager reports to user 1 and the analyst to the manager, giving the chain
            // analyst, manager, 1 that the superior checks below rely on.
            var gerente = Salvar("gerente.usuario", 2, 1);
            var analista = Salvar("analista.usuario", 4, gerente.Id);

            var lista = (PartialViewResult)Contexto.Criar<AdminController>("ListarUsuarios").ListarUsuarios(new PesquisaUsuarioModel { termo = ".usuario", pagina = 1 });
            // This checks order as well as membership: only these two logins may contain
            // ".usuario", and the analyst must come first.
            Assert.Equal(new[] { "analista.usuario", "gerente.usuario" }, ((IEnumerable<UsuarioDto>)lista.Model).Select(u => u.Login));

            var edicao = (UsuarioModel)((ViewResult)Contexto.Criar<AdminController>("EditarUsuario").EditarUsuario(gerente.Id)).Model;
            Assert.Equal(1, edicao.Usuario.IdUsuarioSuperior);
            // The analyst reports to the manager, so it must not be offered as a coordinator when
            // the manager is edited.
            Assert.DoesNotContain(edicao.Coordernadores, u => u.Id == analista.Id);

            // Called with the user id, department 1 and the cargo the user was saved with.
            // SelectList items hold their values as strings, which is why the ids are compared
            // through ToString.
            var superiores = (SelectList)((JsonResult)Contexto.Criar<AdminController>("ListarSuperiores").ListarSuperiores(analista.Id, 1, 4)).Data;
            Assert.Contains(superiores, s => s.Value == gerente.Id.ToString());
            superiores = (SelectList)((JsonResult)Contexto.Criar<AdminController>("ListarSuperiores").ListarSuperiores(gerente.Id, 1, 2)).Data;
            Assert.DoesNotContain(superiores, s => s.Value == analista.Id.ToString());

            // Because Id is set, this save edits an existing user, so Incluso must come back
            // false. It also moves the user to department 2, changes the cargo and marks the user
            // inactive.
            var resultado = Contexto.Criar<AdminController>("SalvarUsuario", "POST").SalvarUsuario(new UsuarioDto
            {
                Id = analista.Id, Login = analista.Login, Nome = "Analista", DepartamentoId = 2, DepartamentoAnteriorId = 1, IdCargo = 8, Inativo = true
            });
            Assert.False((bool)Contexto.Valor(resultado, "Incluso"));
            // The user is now inactive, so the search passes ativo = false to find it. The
            // department comes back as a long, hence 2L in the comparison.
            analista = PesquisaUsuarioModel.CriarModel(new PesquisaUsuarioModel { termo = analista.Login, ativo = false, pagina = 1 }).Single();
            Assert.Equal(new object[] { "Analista", 2L, true }, new object[] { analista.Nome, analista.DepartamentoId, analista.Inativo });
        }

        // J54: campos obrigatórios e login repetido voltam como mensagens.
        [Fact]
        public void SalvarUsuarioInvalidoDevolveMensagens()
        {
            var vazio = Contexto.Criar<AdminController>("SalvarUsuario", "POST").SalvarUsuario(new UsuarioDto());
            // An empty DTO is rejected with four messages. Only their count is checked, not their
            // texts.
            Assert.Equal(4, ((List<string>)Contexto.Valor(vazio, "Mensagens")).Count);

            // This login differs from the seeded admin.alphabook only in letter case, so the
            // duplicate check has to ignore case. The message repeats the login as it was
            // submitted.
            var repetido = Contexto.Criar<AdminController>("SalvarUsuario", "POST").SalvarUsuario(new UsuarioDto { Login = "ADMIN.alphabook", Nome = "Outro", DepartamentoId = 1, IdCargo = 4 });
            Assert.Equal(new List<string> { "Já existe login ADMIN.alphabook cadastrado." }, Contexto.Valor(repetido, "Mensagens"));
        }

        // J54: o login é procurado no diretório; um login que não está nele dá o usuário vazio.
        [Fact]
        public void UsuarioDoDiretorioPeloLogin()
        {
            // The action returns JSON whose Usuario property holds a UsuarioDto filled from the
            // directory entry for that login.
            var achado = (UsuarioDto)Contexto.Valor(Contexto.Criar<AdminController>("ObterUsuarioAd").ObterUsuarioAd("ana.costa"), "Usuario");
            Assert.Equal(new[] { "Ana", "Costa", "ana.costa@lansazo.example" }, new[] { achado.Nome, achado.Sobrenome, achado.Email });

            var ausente = (UsuarioDto)Contexto.Valor(Contexto.Criar<AdminController>("ObterUsuarioAd").ObterUsuarioAd("nao.existe"), "Usuario");
            // A login that is not found still yields a UsuarioDto object, only with Nome unset, so
            // this asserts on the field rather than on the object.
            Assert.Null(ausente.Nome);
        }

        // J59: a permissão tirada do perfil na tela de perfis de acesso recusa a ação com 403; devolvida, a ação volta.
        [Fact]
        public void PerfilDeAcessoSalvoValeParaOUsuario()
        {
            // Department 1, the insert action and the administrator profile. The row for
            // Funcionalidade.Usuario falls on page 2 of ten rows, and Single fails if it is
            // missing from that page or appears twice.
            var filtro = new PesquisaAutorizacaoModel { DepartamentoId = 1, Secao = Secao.Indefinida, Acao = Acao.Inserir, Administrador = true, pagina = 2, tamanhoPagina = 10 };
            var linhas = (IEnumerable<AutorizacaoDTO>)((PartialViewResult)Contexto.Criar<AdminController>("ListarPerfisAcesso").ListarPerfisAcesso(filtro)).Model;
            var usuario = linhas.Single(l => l.Funcionalidade == Funcionalidade.Usuario);
            Assert.True(usuario.Permitido);

            // Changes the listed row and saves it back. The finally block restores it even if an
            // assertion fails, because every later test runs as this user and needs the
            // permission.
            usuario.Permitido = false;
            try
            {
                Assert.True((bool)Contexto.Valor(Contexto.Criar<AdminController>("SalvarPerfisAcesso", "POST").SalvarPerfisAcesso(new[] { usuario }), "Salvou"));
                // The lambda also contains Criar, so the HttpException may come from the
                // authorization filters Criar runs, before EditarUsuario itself is reached.
                var erro = Assert.Throws<HttpException>(() => Contexto.Criar<AdminController>("EditarUsuario").EditarUsuario(null));
                Assert.Equal(403, erro.GetHttpCode());
            }
            finally
            {
                usuario.Permitido = true;
                Contexto.Criar<AdminController>("SalvarPerfisAcesso", "POST").SalvarPerfisAcesso(new[] { usuario });
            }

            // Once restored, the same call returns a view, so the saved permission takes effect on
            // the next request.
            Assert.IsType<ViewResult>(Contexto.Criar<AdminController>("EditarUsuario").EditarUsuario(null));
        }

        // A administração é só de administradores ([Autorizacao(true)]).
        [Fact]
        public void UsuarioNaoAdministradorRecebe403NaAdministracao()
        {
            // Clears the administrator flag of user 1, the user the fake request logs in as. The
            // finally block sets it back, since every test shares that row.
            Contexto.Sql("update usuario set administrador = false where id = 1");
            try
            {
                // Only Criar is inside the lambda, so the 403 must come from the authorization
                // filters alone, before any action runs.
                var erro = Assert.Throws<HttpException>(() => Contexto.Criar<AdminController>("Index"));
                Assert.Equal(403, erro.GetHttpCode());
            }
            finally
            {
                Contexto.Sql("update usuario set administrador = true where id = 1");
            }
        }
    }
}
