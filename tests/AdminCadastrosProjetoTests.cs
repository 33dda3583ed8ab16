/*
 * Calls AdminController actions directly to save, list, edit and delete project statuses, protocol
 * statuses, links, land uses and products, then checks the blank-field messages. Each action call
 * goes through a new controller built for that action and HTTP method. Lists are read back from
 * the results through Contexto.Modelo, and flags such as Salvou through Contexto.Valor. The
 * status, protocol and link tests filter their lists by a GUID-based name, so rows left by other
 * tests or runs do not change their counts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Mvc;
using Lansazo.AlphaBook.Controllers;
using Lansazo.AlphaBook.Dominio;
using Lansazo.AlphaBook.Dominio.DTO;
using Lansazo.AlphaBook.Models.Admin;
using Lansazo.AlphaBook.Tests.Apoio;
using Xunit;

namespace Lansazo.AlphaBook.Tests
{
    public class AdminCadastrosProjetoTests : Teste
    {
        /// <summary>
        /// Saves and deletes pass POST; lists and edit screens use the GET default.
        /// </summary>
        private static AdminController Admin(string acao, string metodo = "GET")
        {
            return Contexto.Criar<AdminController>(acao, metodo);
        }

        // J55: status de projeto por departamento: salvar, filtrar, editar, excluir.
        [Fact]
        public void StatusProjetoSalvaListaEditaExclui()
        {
            // Format N gives 32 hex digits with no hyphens, so a term filter on this prefix only
            // matches rows this test creates.
            var nome = "Status " + Guid.NewGuid().ToString("N");
            // Department 1 gets status A and department 2 gets status B, so the later filters find
            // one row on each side.
            Assert.Equal(true, Contexto.Valor(Admin("SalvarStatusProjeto", "POST").SalvarStatusProjeto(new StatusProjetoDto { Nome = nome + " A", DepartamentoId = 1 }), "Salvou"));
            Admin("SalvarStatusProjeto", "POST").SalvarStatusProjeto(new StatusProjetoDto { Nome = nome + " B", DepartamentoId = 2 });

            var lista = Contexto.Modelo<IEnumerable<StatusProjetoDto>>(Admin("ListarStatusProjeto").ListarStatusProjeto(new PesquisaStatusProjetoModel { termo = nome, pagina = 1 })).ToList();
            // The list for the whole term is checked in department order, so lista[0] is A in
            // department 1 and lista[1] is B in department 2. The edit and delete below rely on
            // that order.
            Assert.Equal(new[] { "Aquisição de Terrenos", "Incorporação" }, lista.Select(s => s.NomeDepartamento));
            // Adding departamentoId = 2 to the same term narrows the list to B alone.
            var doDois = Contexto.Modelo<IEnumerable<StatusProjetoDto>>(Admin("ListarStatusProjeto").ListarStatusProjeto(new PesquisaStatusProjetoModel { termo = nome, departamentoId = 2, pagina = 1 }));
            Assert.Equal(nome + " B", doDois.Single().Nome);

            var edicao = Contexto.Modelo<StatusProjetoModel>(Admin("EditarStatusProjeto").EditarStatusProjeto(lista[0].Id));
            Assert.Equal(nome + " A", edicao.StatusEdicao.Nome);
            Assert.NotEmpty(edicao.Departamentos);
            // Passing A's Id makes this an update that moves A to department 2 under a new name;
            // Incluso false confirms that no row was inserted.
            var alterado = Admin("SalvarStatusProjeto", "POST").SalvarStatusProjeto(new StatusProjetoDto { Id = lista[0].Id, Nome = nome + " C", DepartamentoId = 2 });
            Assert.Equal(false, Contexto.Valor(alterado, "Incluso"));

            // lista[1] is B, so only the renamed A should remain.
            Admin("ExcluirStatusProjeto", "POST").ExcluirStatusProjeto(lista[1].Id);
            var final = Contexto.Modelo<IEnumerable<StatusProjetoDto>>(Admin("ListarStatusProjeto").ListarStatusProjeto(new PesquisaStatusProjetoModel { termo = nome, pagina = 1 }));
            // The single remaining row carries both the new name and the new department, so the
            // update changed both fields.
            Assert.Equal(new[] { nome + " C|Incorporação" }, final.Select(s => s.Nome + "|" + s.NomeDepartamento));
        }

        // J57: status de protocolo: salvar, listar, editar, excluir.
        [Fact]
        public void StatusProtocoloSalvaListaEditaExclui()
        {
            var nome = "Protocolo " + Guid.NewGuid().ToString("N");
            Admin("SalvarStatusProtocolo", "POST").SalvarStatusProtocolo(new StatusProtocoloDto { Nome = nome, Descricao = "Primeira" });

            // The same search object is reused after the delete, so the final empty result comes
            // from exactly the filter that found the row.
            var pesquisa = new PesquisaStatusProtocoloModel { termo = nome, ordenacao = 0, tipo = 0, pagina = 1 };
            var id = Contexto.Modelo<IEnumerable<StatusProtocoloDto>>(Admin("ListarStatusProtocolo").ListarStatusProtocolo(pesquisa)).Single().Id;
            // The same Id and name with another description is an update, and the edit screen
            // below must show the second text.
            Admin("SalvarStatusProtocolo", "POST").SalvarStatusProtocolo(new StatusProtocoloDto { Id = id, Nome = nome, Descricao = "Segunda" });
            Assert.Equal("Segunda", Contexto.Modelo<StatusProtocoloModel>(Admin("EditarStatusProtocolo").EditarStatusProtocolo(id)).StatusEdicao.Descricao);

            Assert.Equal(true, Contexto.Valor(Admin("ExcluirStatusProtocolo", "POST").ExcluirStatusProtocolo(id), "Salvou"));
            Assert.Empty(Contexto.Modelo<IEnumerable<StatusProtocoloDto>>(Admin("ListarStatusProtocolo").ListarStatusProtocolo(pesquisa)));
        }

        // J62: links com ícone: salvar, listar, editar (com a lista de ícones), excluir.
        [Fact]
        public void LinkSalvaListaEditaExclui()
        {
            var nome = "Link " + Guid.NewGuid().ToString("N");
            // Icon 1 is expected to read as Site, and icon 2 below as Documento.
            Admin("SalvarLink", "POST").SalvarLink(new LinkDto { Nome = nome, Url = "http://exemplo.com", IconeId = 1 });

            var pesquisa = new PesquisaLinkModel { termo = nome, ordenacao = 0, tipo = 0, pagina = 1 };
            var link = Contexto.Modelo<IEnumerable<LinkDto>>(Admin("ListarLink").ListarLink(pesquisa)).Single();
            Assert.Equal("Site", link.NomeIcone);

            Admin("SalvarLink", "POST").SalvarLink(new LinkDto { Id = link.Id, Nome = nome, Url = "http://exemplo.com/b", IconeId = 2 });
            var edicao = Contexto.Modelo<LinkModel>(Admin("EditarLink").EditarLink(link.Id));
            Assert.Equal("http://exemplo.com/b", edicao.LinkEdicao.Url);
            Assert.Equal("Documento", edicao.LinkEdicao.NomeIcone);
            // The edit model also carries the icon list, checked here by one seeded entry.
            Assert.Contains(edicao.IconesLinks, i => i.Nome == "Vídeo");

            Admin("ExcluirLink", "POST").ExcluirLink(link.Id);
            Assert.Empty(Contexto.Modelo<IEnumerable<LinkDto>>(Admin("ListarLink").ListarLink(pesquisa)));
        }

        // J63: usos do terreno: salvar, listar, editar, excluir.
        [Fact]
        public void UsoSalvaListaEditaExclui()
        {
            var nome = "Uso " + Guid.NewGuid().ToString("N");
            Admin("SalvarUso", "POST").SalvarUso(new Uso { Nome = nome });

            // This list takes no term, so the new row is picked by name; Single fails if the row
            // is missing or appears twice.
            var uso = Contexto.Modelo<IEnumerable<Uso>>(Admin("ListarUsos").ListarUsos(0, 0, 1)).Single(u => u.Nome == nome);
            // A use saved without Padrao comes back false, and the update below sets it to true.
            Assert.False(uso.Padrao);
            Admin("SalvarUso", "POST").SalvarUso(new Uso { Id = uso.Id, Nome = nome, Padrao = true });
            Assert.True(Contexto.Modelo<Uso>(Admin("EditarUso").EditarUso(uso.Id)).Padrao);

            Admin("ExcluirUso", "POST").ExcluirUso(uso.Id);
            Assert.DoesNotContain(Contexto.Modelo<IEnumerable<Uso>>(Admin("ListarUsos").ListarUsos(0, 0, 1)), u => u.Id == uso.Id);
        }

        // J64: produtos: salvar, listar, editar, excluir.
        [Fact]
        public void ProdutoSalvaListaEditaExclui()
        {
            var nome = "Produto " + Guid.NewGuid().ToString("N");
            Admin("SalvarProduto", "POST").SalvarProduto(new Produto { Nome = nome });

            var produto = Contexto.Modelo<IEnumerable<Produto>>(Admin("ListarProdutos").ListarProdutos(0, 0, 1)).Single(p => p.Nome == nome);
            // The same Id with a suffixed name is an update, and the edit screen must return the
            // new name.
            Admin("SalvarProduto", "POST").SalvarProduto(new Produto { Id = produto.Id, Nome = nome + " B" });
            Assert.Equal(nome + " B", Contexto.Modelo<Produto>(Admin("EditarProduto").EditarProduto(produto.Id)).Nome);

            Admin("ExcluirProduto", "POST").ExcluirProduto(produto.Id);
            Assert.DoesNotContain(Contexto.Modelo<IEnumerable<Produto>>(Admin("ListarProdutos").ListarProdutos(0, 0, 1)), p => p.Id == produto.Id);
        }

        // Campos obrigatórios: nome e departamento do status de projeto, url do link.
        [Fact]
        public void SalvarSemCamposObrigatoriosDevolveMensagens()
        {
            // A name made only of a space counts as blank, and the missing department adds a
            // second message after it.
            var status = Admin("SalvarStatusProjeto", "POST").SalvarStatusProjeto(new StatusProjetoDto { Nome = " " });
            Assert.Equal(false, Contexto.Valor(status, "Salvou"));
            Assert.Equal(new[] { "O campo Nome deve ser preenchido.", "O campo Departamento deve ser selecionado." },
                         (IEnumerable<string>)Contexto.Valor(status, "Mensagens"));

            // Because a name is given, the link reports only its missing url.
            var link = Admin("SalvarLink", "POST").SalvarLink(new LinkDto { Nome = "Link sem url" });
            Assert.Equal(new[] { "O campo Url deve ser preenchido." }, (IEnumerable<string>)Contexto.Valor(link, "Mensagens"));
        }
    }
}
