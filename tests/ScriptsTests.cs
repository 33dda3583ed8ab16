/*
 * Checks the JavaScript that RotasController and MensagensController generate by reading the
 * Script text of each action's result and searching it for exact assignment lines. The expected
 * values come from literals, from enum casts and from the Mensagens resource class. A renamed
 * route, enum member or message therefore shows up as a missing substring.
 */
using System.Web.Mvc;
using Lansazo.AlphaBook.Controllers;
using Lansazo.AlphaBook.Dominio;
using Lansazo.AlphaBook.Tests.Apoio;
using Xunit;

namespace Lansazo.AlphaBook.Tests
{
    public class ScriptsTests : Teste
    {
        // J09: rotasMVC.js traz a URL de cada ação dos controllers do build.
        [Fact]
        public void RotasTrazUrlDeCadaAcao()
        {
            var script = Contexto.Preparar(new RotasController()).Obter().Script;

            // The script must open with both namespace guards, in this order, so loading it after
            // another script that already set lansazo keeps the objects that script created.
            Assert.StartsWith("var lansazo = lansazo || {};lansazo.alphabook = lansazo.alphabook || {};", script);
            Assert.Contains("lansazo.alphabook.rotas.erro.acessoNegado = '/Erro/AcessoNegado';", script);
            // The ObterFunciondalidades action is expected at '/Scripts/autorizacao.js', not at a
            // path built from the controller and action names, and the key keeps the action name's
            // spelling.
            Assert.Contains("lansazo.alphabook.rotas.rotas.obterFunciondalidades = '/Scripts/autorizacao.js';", script);
            Assert.Contains("lansazo.alphabook.rotas.mensagens = lansazo.alphabook.rotas.mensagens || {};", script);
        }

        // J09: autorizacao.js traz cada código de Secao, Funcionalidade e Acao.
        [Fact]
        public void AutorizacaoTrazCodigosDasEnumeracoes()
        {
            var script = Contexto.Preparar(new RotasController()).ObterFunciondalidades().Script;

            Assert.Contains("lansazo.alphabook.autorizacao.secao.indefinida = '0';", script);
            // Codes are written as quoted integer strings, and building the expected text from the
            // enum cast keeps the test correct if the number changes.
            Assert.Contains("lansazo.alphabook.autorizacao.funcionalidade.usuario = '" + (int)Funcionalidade.Usuario + "';", script);
            Assert.Contains("lansazo.alphabook.autorizacao.acao.excluirQualquerPostagemNoProtocolo = '" + (int)Acao.ExcluirQualquerPostagemNoProtocolo + "';", script);
        }

        // J09: Mensagens/Comum.js publica as mensagens; um recurso vazio ou desconhecido não dá script.
        [Fact]
        public void MensagensPublicaRecursoConhecido()
        {
            var controller = new MensagensController();

            // Obter is typed as ActionResult, so this cast throws if a known resource yields any
            // other result type.
            var script = ((JavaScriptResult)controller.Obter("Comum")).Script;

            Assert.Contains("lansazo.mensagens.comum.erroInesperadoContateAdministrador = '" + Dominio.Mensagens.Comum.ErroInesperadoContateAdministrador + "';", script);
            Assert.Null(controller.Obter(""));
            Assert.Null(controller.Obter("Inexistente"));
        }
    }
}
