/*
 * Exercises AdminController's contact-category and city screens. Each helper builds a new
 * controller for one action, calls it and unwraps the result, and the tests chain save, list, edit
 * and delete while checking view names and messages. Two tests change the database directly
 * through Contexto.Sql. One adds a contact that ties a category and a city together. The other
 * removes two permission rows and restores them in a finally block.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Mvc;
using Lansazo.AlphaBook.Controllers;
using Lansazo.AlphaBook.Dominio;
using Lansazo.AlphaBook.Dominio.Localizacao;
using Lansazo.AlphaBook.Dominio.Mensagens;
using Lansazo.AlphaBook.Models.Admin.CategoriaContato;
using Lansazo.AlphaBook.Models.Admin.Cidade;
using Lansazo.AlphaBook.Tests.Apoio;
using Xunit;

namespace Lansazo.AlphaBook.Tests
{
    public class AdminCategoriaCidadeTests : Teste
    {
        /// <summary>
        /// Asserts that the save succeeded and returns the Id the action reports: the key of a new
        /// row, or the same key after an update. id defaults to 0, and the inclusion test passes
        /// null instead.
        /// </summary>
        private static int SalvarCategoria(string nome, int? idPai = null, int? id = 0)
        {
            var r = Contexto.Criar<AdminController>("SalvarCategoriaContato", "POST")
                            .SalvarCategoriaContato(new CategoriaContatoModel { Id = id, Nome = nome, IdPai = idPai });
            Assert.True((bool)Contexto.Valor(r, "Salvou"));
            return (int)Contexto.Valor(r, "Id");
        }

        /// <summary>
        /// Also checks on every call that the list is rendered as the CategoriaContato/Listar
        /// partial before reading its model.
        /// </summary>
        private static List<Categoria> ListarCategorias(string termo)
        {
            var r = (PartialViewResult)Contexto.Criar<AdminController>("ListarCategoriaContato")
                                               .ListarCategoriaContato(new PesquisaCategoriaContatoModel { Termo = termo, pagina = 1 });
            Assert.Equal("CategoriaContato/Listar", r.ViewName);
            return ((IEnumerable<Categoria>)r.Model).ToList();
        }

        /// <summary>
        /// With no states given, Estados is an empty array; Letra is always 'c' and the page is
        /// always 1.
        /// </summary>
        private static List<Cidade> ListarCidades(string termo, params string[] estados)
        {
            var r = (PartialViewResult)Contexto.Criar<AdminController>("ListarCidades")
                                               .ListarCidades(new PesquisaCidadeModel { Termo = termo, Estados = estados, Letra = 'c', pagina = 1 });
            return ((IEnumerable<Cidade>)r.Model).ToList();
        }

        /// <summary>
        /// Any action name other than ExcluirCidade deletes a category, and each call gets its own
        /// POST controller.
        /// </summary>
        private static ActionResult Excluir(string acao, int id)
        {
            var c = Contexto.Criar<AdminController>(acao, "POST");
            return acao == "ExcluirCidade" ? c.ExcluirCidade(id) : c.ExcluirCategoriaContato(id);
        }

        // J53: cadastra pai e filha, lista, edita a filha e exclui as duas (a pai só depois da filha).
        [Fact]
        public void CategoriaContatoCadastraListaEditaExclui()
        {
            Assert.Equal("CategoriaContato/Index", ((ViewResult)Contexto.Criar<AdminController>("CategoriaContato").CategoriaContato()).ViewName);
            // termo begins both names, so listing by it returns exactly the parent and the child.
            var termo = Contexto.Unico("Cat");
            var pai = SalvarCategoria(termo + " pai");
            var filha = SalvarCategoria(termo + " filha", pai);

            var lista = ListarCategorias(termo);
            Assert.Equal(2, lista.Count);
            Assert.Equal(termo + " pai", lista.Single(c => c.Id == filha).NomeCategoriaPai);

            var editar = (ViewResult)Contexto.Criar<AdminController>("EditarCategoriaContato").EditarCategoriaContato(filha);
            var model = (CategoriaContatoModel)editar.Model;
            Assert.Equal("CategoriaContato/Editar", editar.ViewName);
            Assert.Equal(pai, model.IdPai);
            // The edit screen offers the parent among the selectable categories.
            Assert.Contains(model.Categorias, c => c.Id == pai);

            // Saving the child's id with a null parent must return the same key and clear the
            // link, which the next line checks through CategoriaPaiId.
            Assert.Equal(filha, SalvarCategoria(termo + " renomeada", null, filha));
            Assert.Null(ListarCategorias(termo + " renomeada").Single().CategoriaPaiId);

            Assert.True((bool)Contexto.Valor(Excluir("ExcluirCategoriaContato", filha), "Salvou"));
            Assert.True((bool)Contexto.Valor(Excluir("ExcluirCategoriaContato", pai), "Salvou"));
            Assert.Empty(ListarCategorias(termo));
        }

        // J61: cadastra, filtra por estado/letra/termo, edita e exclui uma cidade.
        [Fact]
        public void CidadeCadastraListaEditaExclui()
        {
            Assert.Equal("Cidade/Index", ((ViewResult)Contexto.Criar<AdminController>("Cidade").Cidade()).ViewName);
            var nome = Contexto.Unico("Cidade");
            var r = Contexto.Criar<AdminController>("SalvarCidade", "POST")
                            .SalvarCidade(new CidadeModel { Nome = nome, SiglaEstado = "SP", Latitude = -23.5m, Longitude = -46.6m });
            Assert.True((bool)Contexto.Valor(r, "Salvou"));
            // Filtering by SP and RJ must find the city, and the next line shows that MG alone
            // must not.
            var cidade = ListarCidades(nome, "SP", "RJ").Single();
            Assert.Empty(ListarCidades(nome, "MG"));

            var model = (CidadeModel)((ViewResult)Contexto.Criar<AdminController>("EditarCidade").EditarCidade(cidade.Id)).Model;
            Assert.Equal("SP", model.SiglaEstado);
            Assert.Equal(-23.5m, model.Latitude);
            // The model returned by the edit screen is changed and posted back, so its Id drives
            // an update to RJ.
            model.SiglaEstado = "RJ";
            model.Nome = nome + " nova";
            Assert.True((bool)Contexto.Valor(Contexto.Criar<AdminController>("SalvarCidade", "POST").SalvarCidade(model), "Salvou"));
            // The state's full name is read through UF, showing that the new state code was
            // stored.
            Assert.Equal("Rio de Janeiro", ListarCidades(nome + " nova", "RJ").Single().UF.Nome);

            Assert.True((bool)Contexto.Valor(Excluir("ExcluirCidade", cidade.Id), "Salvou"));
            // The renamed city still contains the original name, so an empty list here shows the
            // row itself was deleted.
            Assert.Empty(ListarCidades(nome));
        }

        // J53/J61: com um contato associado, a verificação acusa e a exclusão é recusada.
        [Fact]
        public void ExclusaoRecusadaComContatoAssociado()
        {
            var categoria = SalvarCategoria(Contexto.Unico("Cat assoc"));
            var nome = Contexto.Unico("Cidade assoc");
            Contexto.Criar<AdminController>("SalvarCidade", "POST").SalvarCidade(new CidadeModel { Nome = nome, SiglaEstado = "MG" });
            var cidade = ListarCidades(nome).Single().Id;
            // The contact is written straight into the table, tying the new category and the new
            // city together without any controller.
            Contexto.Sql(string.Format("insert into contato (nome, categoria_id, cidade_id) values ('{0}', {1}, {2})", nome, categoria, cidade));

            var c = Contexto.Criar<AdminController>("ExistemItensAssociadosCategoria");
            Assert.True((bool)Contexto.Valor(c.ExistemItensAssociadosCategoria(categoria), "Existem"));
            Assert.True((bool)Contexto.Valor(c.ExistemItensAssociadosCidade(cidade), "Existem"));
            // While the contact exists, both deletions must be refused with the same single
            // message.
            foreach (var r in new[] { Excluir("ExcluirCategoriaContato", categoria), Excluir("ExcluirCidade", cidade) })
            {
                Assert.False((bool)Contexto.Valor(r, "Salvou"));
                Assert.Equal(new[] { Comum.NaoPodeSerExcluidoItensAssociados }, (IEnumerable<string>)Contexto.Valor(r, "Mensagens"));
            }

            // Removing the contact frees the city, which the check and the delete below then
            // confirm.
            Contexto.Sql(string.Format("delete from contato where cidade_id = {0}", cidade));
            Assert.False((bool)Contexto.Valor(c.ExistemItensAssociadosCidade(cidade), "Existem"));
            Assert.True((bool)Contexto.Valor(Excluir("ExcluirCidade", cidade), "Salvou"));
        }

        // J53/J61: a inclusão pede a permissão de incluir do próprio cadastro: a categoria com o id
        // vazio, sem a de alterar; a cidade, sem a de gestão de conteúdo.
        [Fact]
        public void InclusaoPedeAPermissaoDeIncluirDoCadastro()
        {
            // Two tuples in the column order of the delete below. The insert in finally reuses
            // this text and names no columns, so it relies on the table's columns being in this
            // same order.
            const string permissoes = "(1, true, 0, 4, 3), (1, true, 0, 6, 2)";
            Contexto.Sql("delete from autorizacao where (departamento_id, administrador, secao, funcionalidade, acao) in (" + permissoes + ")");
            try
            {
                // A null id goes through the same save helper, which asserts Salvou itself.
                SalvarCategoria(Contexto.Unico("Cat nova"), null, null);
                var r = Contexto.Criar<AdminController>("SalvarCidade", "POST").SalvarCidade(new CidadeModel { Nome = Contexto.Unico("Cidade nova"), SiglaEstado = "PR" });
                Assert.True((bool)Contexto.Valor(r, "Salvou"));
            }
            finally
            {
                Contexto.Sql("insert into autorizacao values " + permissoes);
            }
        }

        // J53/J61: nome (e estado da cidade) em branco não salvam.
        [Fact]
        public void SalvarSemNomeDevolveMensagens()
        {
            // A name of one space is rejected as blank, giving one formatted message.
            var r = Contexto.Criar<AdminController>("SalvarCategoriaContato", "POST").SalvarCategoriaContato(new CategoriaContatoModel { Nome = " " });
            Assert.False((bool)Contexto.Valor(r, "Salvou"));
            Assert.Equal(new[] { string.Format(Comum.DeveSerPreenchido, "Nome") }, (IEnumerable<string>)Contexto.Valor(r, "Mensagens"));

            // An empty city model gives the name message first and the state message second.
            r = Contexto.Criar<AdminController>("SalvarCidade", "POST").SalvarCidade(new CidadeModel());
            Assert.Equal(new[] { string.Format(Comum.DeveSerPreenchido, "Nome"), string.Format(Comum.DeveSerSelecionado, "Estado") },
                         (IEnumerable<string>)Contexto.Valor(r, "Mensagens"));
        }
    }
}
