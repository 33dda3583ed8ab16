/*
 * Runs the content screens of AdminController through save, list, edit and delete: taxonomies with
 * their classifications, e-mails, FAQ entries and training material. It then checks the
 * blank-field messages. Small helpers build a new controller per action and read Salvou, Mensagens
 * or the list model from each result. The e-mail test changes a seeded row and writes its old
 * subject back. The material test also checks the file written under the biblioteca folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using Lansazo.AlphaBook.Controllers;
using Lansazo.AlphaBook.Dominio;
using Lansazo.AlphaBook.Dominio.DTO;
using Lansazo.AlphaBook.Dominio.Mensagens;
using Lansazo.AlphaBook.Models.Admin;
using Lansazo.AlphaBook.Models.Admin.Faq;
using Lansazo.AlphaBook.Tests.Apoio;
using Xunit;

namespace Lansazo.AlphaBook.Tests
{
    public class AdminConteudoTests : Teste
    {
        /// <summary>
        /// Saves and deletes are called with POST; every other action uses the GET default.
        /// </summary>
        private static AdminController C(string acao, string metodo = "GET")
        {
            return Contexto.Criar<AdminController>(acao, metodo);
        }

        private static bool Salvou(ActionResult r)
        {
            return (bool)Contexto.Valor(r, "Salvou");
        }

        private static IEnumerable<string> Mensagens(ActionResult r)
        {
            return (IEnumerable<string>)Contexto.Valor(r, "Mensagens");
        }

        /// <summary>
        /// A null departamentoId leaves the department filter off, so the same term lists both
        /// rows; with 2 it lists only the child.
        /// </summary>
        private static List<TaxonomiaDto> Taxonomias(string termo, long? departamentoId = null)
        {
            return Contexto.Modelo<IEnumerable<TaxonomiaDto>>(C("ListarTaxonomia").ListarTaxonomia(
                new PesquisaTaxonomiaModel { termo = termo, departamentoId = departamentoId, pagina = 1 })).ToList();
        }

        // J56: taxonomia pai e filha com departamentos, uma classificação na filha; exclusões
        // recusadas enquanto há classificação ou filha.
        [Fact]
        public void TaxonomiaEClassificacaoCadastraListaEditaExclui()
        {
            Assert.Equal("Documentos/Index", ((ViewResult)C("Taxonomia").Taxonomia(false)).ViewName);
            var nome = Contexto.Unico("Pasta");
            // The parent belongs to department 1 and the child to departments 1 and 2, which is
            // why filtering by 2 below returns only the child.
            Assert.True(Salvou(C("SalvarTaxonomia", "POST").SalvarTaxonomia(new TaxonomiaDto { Nome = nome + " pai", DepartamentosIds = new long[] { 1 } })));
            var pai = Taxonomias(nome).Single().Id;
            Assert.True(Salvou(C("SalvarTaxonomia", "POST").SalvarTaxonomia(new TaxonomiaDto { Nome = nome + " filha", TaxonomiaPaiId = pai, DepartamentosIds = new long[] { 1, 2 } })));

            Assert.Equal(2, Taxonomias(nome).Count);
            var filha = Taxonomias(nome, 2).Single();
            Assert.Equal(nome + " pai", filha.NomeTaxonomiaPai);
            Assert.Equal(new[] { "Aquisição de Terrenos", "Incorporação" }, filha.Departamentos.Select(d => d.Nome));

            var edicao = Contexto.Modelo<TaxonomiaModel>(C("EditarTaxonomia").EditarTaxonomia(filha.Id));
            Assert.Equal(new long[] { 1, 2 }, edicao.TaxonomiaEdicao.DepartamentosIds);
            // ItensDepartamento is a string, so this is a substring check.
            Assert.Contains("Incorpora", edicao.ItensDepartamento);
            Assert.Contains(edicao.Taxonomias, t => t.Id == pai);
            Assert.Contains(edicao.Privacidades, p => p.Id == 3);

            // With no classification id, the edit screen starts a new classification already tied
            // to the child taxonomy, given by its id and name.
            var nova = Contexto.Modelo<ClassificacaoModel>(C("EditarClassificacao").EditarClassificacao(null, filha.Id, filha.Nome));
            Assert.Equal(filha.Id, nova.ClassificacaoEdicao.IdTaxonomia);
            Assert.True(Salvou(C("SalvarClassificacao", "POST").SalvarClassificacao(
                new ClassificacaoTaxonomiaDto { Nome = "Contrato", IdTaxonomia = filha.Id, PrivacidadeId = 3, PalavrasChave = "minuta", Milestone = true })));
            var classificacao = Contexto.Modelo<IEnumerable<ClassificacaoTaxonomiaDto>>(C("ListarClassificacoesTaxonomia")
                .ListarClassificacoesTaxonomia(new PesquisaClassificacaoModel { taxonomiaId = filha.Id, pagina = 1 })).Single();
            // Privacy id 3 is expected to read as Departamento.
            Assert.Equal("Departamento", classificacao.NomePrivacidade);
            var editada = Contexto.Modelo<ClassificacaoModel>(C("EditarClassificacao").EditarClassificacao(classificacao.Id, null)).ClassificacaoEdicao;
            Assert.Equal(filha.Nome, editada.NomeTaxonomia);
            Assert.True(editada.Milestone);
            // Calls the taxonomy service directly and disposes it after the query. Only this
            // test's names are kept before comparing.
            using (var servico = new Servicos.ServicoTaxonomia())
                Assert.Equal(new[] { filha.Id }, servico.ListarTaxonomias(2, false).Where(t => t.Nome.StartsWith(nome)).Select(t => t.Id));

            // Both deletions are refused here. The order after this (classification, then child,
            // then parent) clears each association before the next delete.
            foreach (var id in new[] { filha.Id, pai })
                Assert.Equal(new[] { Comum.NaoPodeSerExcluidoItensAssociados }, Mensagens(C("ExcluirTaxonomia", "POST").ExcluirTaxonomia(id)));

            Assert.True(Salvou(C("ExcluirClassificacao", "POST").ExcluirClassificacao(classificacao.Id)));
            Assert.True(Salvou(C("ExcluirTaxonomia", "POST").ExcluirTaxonomia(filha.Id)));
            Assert.True(Salvou(C("ExcluirTaxonomia", "POST").ExcluirTaxonomia(pai)));
            Assert.Empty(Taxonomias(nome));
        }

        // J58: os e-mails do seed são listados, editados e voltam ao texto original.
        [Fact]
        public void EmailListaEditaSalva()
        {
            Assert.Equal("Email/Index", ((ViewResult)C("Email").Email()).ViewName);
            var lista = Contexto.Modelo<IEnumerable<EmailDto>>(C("ListarEmail").ListarEmail(new PesquisaEmailModel { ordenacao = 0, tipo = 0, pagina = 1, termo = "compromisso" }));
            // The term compromisso is expected to match only seeded e-mails 5 and 9, in that
            // order.
            Assert.Equal(new long[] { 5, 9 }, lista.Select(e => e.Id));

            var email = Contexto.Modelo<EmailModel>(C("EditarEmail").EditarEmail(9)).EmailEdicao;
            // The seeded subject is kept so the last save can write it back for later tests.
            var assunto = email.Assunto;
            email.Assunto = Contexto.Unico("Assunto");
            Assert.True(Salvou(C("SalvarEmail", "POST").SalvarEmail(email)));
            Assert.Equal(email.Assunto, Contexto.Modelo<EmailModel>(C("EditarEmail").EditarEmail(9)).EmailEdicao.Assunto);
            email.Assunto = assunto;
            Assert.True(Salvou(C("SalvarEmail", "POST").SalvarEmail(email)));
        }

        // J60: cadastra duas perguntas, lista, edita uma e exclui a outra.
        [Fact]
        public void FaqCadastraListaEditaExclui()
        {
            Assert.Equal("Faq/Index", ((ViewResult)C("Faq").Faq()).ViewName);
            var titulo = Contexto.Unico("Pergunta");
            foreach (var sufixo in new[] { " 1", " 2" })
                Assert.True(Salvou(C("SalvarFaq", "POST").SalvarFaq(new FaqModel { Titulo = titulo + sufixo, Descricao = "Resposta" })));
            // Each call of listar queries again through a new controller, so the final check sees
            // the saves and the delete.
            Func<List<FaqDto>> listar = () => Contexto.Modelo<IEnumerable<FaqDto>>(C("ListarFaq").ListarFaq(new PesquisaFaqModel { Termo = titulo, pagina = 1 })).ToList();
            var lista = listar();
            Assert.Equal(2, lista.Count);

            // lista[0] is edited and lista[1] is deleted, so the single remaining row must carry
            // the new answer.
            var faq = Contexto.Modelo<FaqModel>(C("EditarFaq").EditarFaq(lista[0].Id));
            faq.Descricao = "Nova resposta";
            Assert.True(Salvou(C("SalvarFaq", "POST").SalvarFaq(faq)));
            Assert.True(Salvou(C("ExcluirFaq", "POST").ExcluirFaq(lista[1].Id)));
            Assert.Equal("Nova resposta", listar().Single().Descricao);
        }

        // J65: envia um material, que fica na biblioteca; a exclusão apaga a linha e o arquivo.
        [Fact]
        public void MaterialEnviaListaExclui()
        {
            Assert.Equal("MaterialTreinamento/Index", ((ViewResult)C("Material").Material()).ViewName);
            var pasta = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "biblioteca", "MaterialTreinamento");
            // The files already in the folder are recorded first, because the upload's file name
            // is not known in advance; the folder may not exist before the first upload.
            var antes = Directory.Exists(pasta) ? Directory.GetFiles(pasta) : new string[0];
            var titulo = Contexto.Unico("Manual");
            var bytes = new byte[] { 1, 2, 3 };
            Assert.True(Salvou(C("SalvarMaterial", "POST").SalvarMaterial(
                new MaterialTreinamentoModel { Titulo = titulo, file = new ArquivoPostado("manual.pdf", bytes) })));

            // The difference from the earlier snapshot isolates the one file this upload wrote.
            var arquivo = Directory.GetFiles(pasta).Except(antes).Single();
            Assert.EndsWith(".pdf", arquivo);
            Assert.Equal(bytes, File.ReadAllBytes(arquivo));
            var material = Contexto.Modelo<IEnumerable<MaterialTreinamento>>(C("ListarMaterial").ListarMaterial(2, 1, 1)).Single(m => m.Titulo == titulo);
            // The listed material keeps the uploaded name manual.pdf. The file on disk is checked
            // only for its extension and bytes.
            Assert.Equal("manual.pdf", material.Arquivo.Nome);

            Assert.True(Salvou(C("ExcluirMaterial", "POST").ExcluirMaterial(material.Id)));
            Assert.False(File.Exists(arquivo));
        }

        // J56/J58/J60/J65: campos obrigatórios em branco e e-mail inexistente não salvam.
        [Fact]
        public void SalvarSemCamposObrigatoriosDevolveMensagens()
        {
            Assert.Equal(new[] { string.Format(Comum.DeveSerPreenchido, "Nome") }, Mensagens(C("SalvarTaxonomia", "POST").SalvarTaxonomia(new TaxonomiaDto { Nome = " " })));
            // An empty classification gives three messages in this order, and the privacy field is
            // reported as Confidencialidade.
            Assert.Equal(new[] { string.Format(Comum.DeveSerPreenchido, "Nome"), string.Format(Comum.DeveSerPreenchida, "Taxonomia"), string.Format(Comum.DeveSerPreenchida, "Confidencialidade") },
                         Mensagens(C("SalvarClassificacao", "POST").SalvarClassificacao(new ClassificacaoTaxonomiaDto())));
            // E-mail 5 exists but has no subject, so only the Assunto message comes back.
            Assert.Equal(new[] { string.Format(Comum.DeveSerPreenchido, "Assunto") },
                         Mensagens(C("SalvarEmail", "POST").SalvarEmail(new EmailDto { Id = 5, Nome = "Compromisso assumido" })));
            // Id 999999 is expected not to exist, so the save gives the not-found message instead.
            Assert.Equal(new[] { string.Format(Comum.NaoEncontrado, "E-mail") },
                         Mensagens(C("SalvarEmail", "POST").SalvarEmail(new EmailDto { Id = 999999, Nome = "X", Assunto = "Y" })));
            Assert.Equal(new[] { string.Format(Comum.DeveSerPreenchido, "Título") }, Mensagens(C("SalvarFaq", "POST").SalvarFaq(new FaqModel())));
            // A material with neither title nor file gives both messages, title first.
            Assert.Equal(new[] { string.Format(Comum.DeveSerPreenchido, "Título"), string.Format(Comum.DeveSerSelecionado, "Arquivo") },
                         Mensagens(C("SalvarMaterial", "POST").SalvarMaterial(new MaterialTreinamentoModel())));
        }
    }
}
