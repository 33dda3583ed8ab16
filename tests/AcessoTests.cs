using System.Web;
using System.Web.Mvc;
using Lansazo.AlphaBook.Controllers;
using Lansazo.AlphaBook.Tests.Apoio;
using Xunit;

namespace Lansazo.AlphaBook.Tests
{
    public class AcessoTests : Teste
    {
        // J01: o usuário do UserTest, que o seed contém, entra e tem a sessão preenchida.
        [Fact]
        public void UsuarioCadastradoEntraComSessaoPreenchida()
        {
            var controller = Contexto.Criar<EstiloController>("Index");

            var resultado = (ViewResult)controller.Index();

            Assert.Equal(1, controller.Sessao.Usuario.Id);
            Assert.Equal("LANSAZO", controller.Sessao.Usuario.Dominio);
            Assert.Equal(1, controller.Sessao.Usuario.Departamento);
            Assert.True(controller.Sessao.Usuario.Administrador);
            Assert.Same(controller.Sessao.Usuario, resultado.ViewData["Usuario"]);
        }

        // J01: um usuário inativo não tem acesso e recebe 403.
        [Fact]
        public void UsuarioSemAcessoRecebe403()
        {
            var controller = Contexto.Preparar(new EstiloController());
            Contexto.Sql("update usuario set inativo = true where id = 1");
            try
            {
                var erro = Assert.Throws<HttpException>(() => Contexto.Autorizar(controller, "Index"));
                Assert.Equal(403, erro.GetHttpCode());
            }
            finally
            {
                Contexto.Sql("update usuario set inativo = false where id = 1");
            }
        }

        // J10: as páginas de erro respondem com o código que anunciam.
        [Fact]
        public void PaginasDeErroDevolvemSeusCodigos()
        {
            var controller = Contexto.Preparar(new ErroController());

            controller.AcessoNegado();
            Assert.Equal(403, controller.Response.StatusCode);
            controller.NaoEncontrada();
            Assert.Equal(404, controller.Response.StatusCode);
            controller.Index();
            Assert.Equal(500, controller.Response.StatusCode);
        }

        // J10: a área de descarte é uma partial pelo caminho que a ação nomeia.
        [Fact]
        public void DescartarAreaRenderizaPartial()
        {
            var resultado = (PartialViewResult)new DescartarAreaController().Index();

            Assert.Equal("~/Views/DescartarArea/Index.cshtml", resultado.ViewName);
        }
    }
}
