/*
 * Creates three FAQ entries through AdminController, then checks what FaqController returns for
 * its index, for a paged search and for the filtered list by reading the titles from each partial
 * view's model. All three titles share a random prefix, so the search results leave out FAQ rows
 * that other tests have stored.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Mvc;
using Lansazo.AlphaBook.Controllers;
using Lansazo.AlphaBook.Dominio.DTO;
using Lansazo.AlphaBook.Models.Admin.Faq;
using Lansazo.AlphaBook.Tests.Apoio;
using Xunit;

namespace Lansazo.AlphaBook.Tests
{
    public class FaqTests : Teste
    {
        private static IEnumerable<string> Titulos(ActionResult r)
        {
            // Casts to PartialViewResult and then to IEnumerable of FaqDto, so a different result
            // type fails with an InvalidCastException.
            return ((IEnumerable<FaqDto>)((PartialViewResult)r).Model).Select(f => f.Titulo);
        }

        // J52: três perguntas feitas na administração; a página, a pesquisa paginada e a lista
        // filtrada a partir das linhas já mostradas.
        [Fact]
        public void PaginaPesquisaEListaFiltrada()
        {
            // The first eight hex characters of a new GUID make the shared prefix, and the
            // suffixes " 1" to " 3" fix the expected order.
            var termo = "Pergunta " + Guid.NewGuid().ToString("N").Substring(0, 8);
            foreach (var sufixo in new[] { " 1", " 2", " 3" })
                Contexto.Criar<AdminController>("SalvarFaq", "POST").SalvarFaq(new FaqModel { Titulo = termo + sufixo, Descricao = "Resposta" });

            var index = (PartialViewResult)Contexto.Criar<FaqController>("Index").Index();
            Assert.Equal("Index", index.ViewName);
            // Other FAQ rows may exist, so the count is checked as a range.
            Assert.InRange(((IEnumerable<FaqDto>)index.Model).Count(), 3, 5);

            // With the arguments (termo, 1, 2) the first two titles come back, and with (termo, 2,
            // 2) only the third.
            Assert.Equal(new[] { termo + " 1", termo + " 2" }, Titulos(Contexto.Criar<FaqController>("ListarFaq").ListarFaq(termo, 1, 2)));
            Assert.Equal(new[] { termo + " 3" }, Titulos(Contexto.Criar<FaqController>("ListarFaq").ListarFaq(termo, 2, 2)));
            // With 1 as the second argument, the expected list starts after the first title.
            Assert.Equal(new[] { termo + " 2", termo + " 3" }, Titulos(Contexto.Criar<FaqController>("ListarFaqFiltros").ListarFaqFiltros(termo, 1)));
        }
    }
}
