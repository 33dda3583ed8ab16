/*
 * Integration tests that drive the file, document, template and taxonomy controllers end to end,
 * checking both the action results and the database rows the actions leave behind. The helpers
 * build controllers through Contexto for a given action and HTTP method. They also create a root
 * taxonomy with one classification for department 1, open a post on a fresh project, and attach an
 * uploaded file to it. Each test then chains uploads, version uploads, listings, downloads and
 * deletions on that data. Every test starts from a Contexto.Unico name, and the helpers find their
 * rows again by that name.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Web.Mvc;
using Lansazo.AlphaBook.Controllers;
using Lansazo.AlphaBook.Dominio.DTO;
using Lansazo.AlphaBook.Models;
using Lansazo.AlphaBook.Models.Documentos;
using Lansazo.AlphaBook.Models.Home;
using Lansazo.AlphaBook.Models.Templates;
using Lansazo.AlphaBook.Tests.Apoio;
using Xunit;
using static Lansazo.AlphaBook.Tests.ProjetoTests;

namespace Lansazo.AlphaBook.Tests
{
    /// <summary>
    /// Arquivos, documentos, templates e taxonomias (J36-J41).
    /// </summary>
    public class ArquivoTests : Teste
    {
        /// <summary>
        /// Passed as the stream id when a file is downloaded by its reference; the opposite case
        /// passes an empty reference with a real IdStream, as in the second-version download.
        /// </summary>
        private static readonly System.Guid Vazio = System.Guid.Empty;

        /// <summary>
        /// Every ArquivoController action built here is a POST, including the gallery and
        /// photo-loading reads; DownloadArquivo is the one built as a GET through C instead.
        /// </summary>
        private static ArquivoController A(string acao)
        {
            return Contexto.Criar<ArquivoController>(acao, "POST");
        }

        /// <summary>
        /// Defaults to GET, so callers pass "POST" explicitly for the actions that write: taxonomy
        /// saves, deletions and reclassification.
        /// </summary>
        private static T C<T>(string acao, string metodo = "GET") where T : Controller, new()
        {
            return Contexto.Criar<T>(acao, metodo);
        }

        /// <summary>
        /// The text becomes UTF-8 bytes, so the byte count is what the size check sees: "" gives
        /// the zero-length upload of the empty-file test, and "12345" gives the 5 bytes summed in
        /// the e-mail test.
        /// </summary>
        private static ArquivoPostado Arquivo(string nome, string texto)
        {
            return new ArquivoPostado(nome, Encoding.UTF8.GetBytes(texto));
        }

        /// <summary>
        /// ArquivoController reports through a field named "Sucesso", while TaxonomiaController and
        /// the template deletions answer with "Success", which those tests read directly.
        /// </summary>
        private static object Sucesso(ActionResult r)
        {
            return Contexto.Valor(r, "Sucesso");
        }

        /// <summary>
        /// Uma taxonomia raiz do departamento 1 (pela administração) com uma classificação
        /// (pela inclusão rápida); devolve o id da classificação.
        /// </summary>
        private static long Classificacao(string nome, bool template, long privacidade = 1)
        {
            // The result of SalvarTaxonomia is not read; the new taxonomy's id is recovered below
            // by its name.
            C<AdminController>("SalvarTaxonomia", "POST").SalvarTaxonomia(new TaxonomiaDto { Nome = nome, Template = template, DepartamentosIds = new long[] { 1 } });
            var taxonomia = Contexto.Escalar("select id from taxonomia where nome = '" + nome + "'");
            var r = C<TaxonomiaController>("SalvarClassificacao", "POST").SalvarClassificacao(new ClassificacaoModel
            {
                TaxonomiaId = taxonomia, PrivacidadeId = privacidade, ParaQueServe = "Teste", PalavrasChave = nome, NomeClassificacao = nome
            });
            // The quick-add classification must succeed here; otherwise the lookup by name below
            // would not be reaching a row created by this call.
            Assert.Equal(true, Contexto.Valor(r, "Success"));
            return Contexto.Escalar("select id from classificacao_taxonomia where nome = '" + nome + "'");
        }

        /// <summary>
        /// Template uploads and folder navigation take the taxonomy, so tests that only hold the
        /// classification id go back to its parent through this lookup.
        /// </summary>
        private static long Taxonomia(long classificacao)
        {
            return Contexto.Escalar("select taxonomia_id from classificacao_taxonomia where id = " + classificacao);
        }

        private static long Postar(long projetoId)
        {
            // Every post made here has the same text and privacy 1; attachments and version
            // uploads need the post id returned in "idPostagem".
            var r = C<PostagemController>("Postar", "POST").Postar(new PostagemModel { ProjetoId = projetoId, Postagem = "Documentos", PrivacidadeId = 1 });
            return (long)Contexto.Valor(r, "idPostagem");
        }

        private static List<ArquivoDto> Anexos(long postagemId)
        {
            // The three leading arguments are fixed at 0, 0, 1 for every call; only the post id
            // varies.
            return Contexto.Modelo<IEnumerable<ArquivoDto>>(C<TimelineController>("ListarAnexosPostagem").ListarAnexosPostagem(0, 0, 1, postagemId)).ToList();
        }

        private static string Baixar(string referencia, string nome, System.Guid id)
        {
            // The downloaded bytes are decoded as UTF-8, so the result compares directly with the
            // text handed to Arquivo.
            return Encoding.UTF8.GetString(((FileContentResult)C<ArquivoController>("DownloadArquivo").DownloadArquivo(referencia, nome, id)).FileContents);
        }

        /// <summary>
        /// Um projeto com uma postagem que recebeu o anexo dado; devolve (projeto, postagem).
        /// </summary>
        private static long[] Documento(string nome, long classificacao, string arquivo, string texto)
        {
            var projeto = CriarProjeto(nome, Status(nome));
            var postagem = Postar(projeto);
            // Returns { project, post }, so callers use ids[0] for the project and ids[1] for the
            // post.
            Assert.Equal(true, Sucesso(A("UploadAnexo").UploadAnexo(Arquivo(arquivo, texto), postagem, projeto, classificacao)));
            return new[] { projeto, postagem };
        }

        // J36 e J37: anexo, versão nova (numa postagem nova nos mesmos projetos) e os downloads de
        // cada versão, com os mesmos bytes; fotos da postagem.
        [Fact]
        public void AnexoRecebeVersaoEBaixaCadaUma()
        {
            var nome = Contexto.Unico("Anexo");
            var classificacao = Classificacao(nome, false);
            var ids = Documento(nome, classificacao, "planta.pdf", "versão 1");
            // A PNG goes onto the same post; the Single lookup below filters on the PDF's name,
            // and this image is the one photo the gallery returns later.
            Assert.Equal(true, Sucesso(A("UploadAnexo").UploadAnexo(Arquivo("foto.png", "png"), ids[1], ids[0], classificacao)));
            var v1 = Anexos(ids[1]).Single(a => a.NomeOriginal == "planta.pdf");
            // The first version is fetched by its reference alone, with an empty stream id.
            Assert.Equal("versão 1", Baixar(v1.Referencia, "planta.pdf", Vazio));

            // A version whose extension differs from the current file (.doc against .pdf) is
            // refused, and the message comes back in "Erros".
            Assert.Equal(Dominio.Mensagens.Documentos.ArquivoDeveTerMesmaExtensao, Contexto.Valor(A("UploadVersaoDocumento").UploadVersaoDocumento(
                Arquivo("planta.doc", "x"), v1.IdArquivo, ids[1], ids[0], classificacao, "planta.pdf", "Nova"), "Erros"));
            // The same extension under a different file name is accepted.
            Assert.Equal(true, Sucesso(A("UploadVersaoDocumento").UploadVersaoDocumento(Arquivo("planta-b.pdf", "versão 2"), v1.IdArquivo, ids[1], ids[0], classificacao, "planta.pdf", "Revisada")));

            // The version upload creates a new post whose title ends with the new file name;
            // max(id) picks the latest such post.
            var versao = Contexto.Escalar("select max(id) from postagem where titulo like '%planta-b.pdf'");
            // That new post keeps the original project as its principal project.
            Assert.Equal(ids[0], Contexto.Escalar("select projeto_id from postagem_projeto where principal and postagem_id = " + versao));
            var v2 = Anexos(versao).Single();
            // The attachment listed under the new post still reports the original post as its
            // PostagemId.
            Assert.Equal(new object[] { "planta-b.pdf", ids[1] }, new object[] { v2.NomeOriginal, v2.PostagemId });
            // The new version is downloaded by stream id with an empty reference, and the first
            // version still returns its own bytes afterwards.
            Assert.Equal("versão 2", Baixar("", "planta-b.pdf", v2.IdStream));
            Assert.Equal("versão 1", Baixar(v1.Referencia, "planta.pdf", Vazio));

            var foto = Contexto.Modelo<List<FotoPostDto>>(A("ModalGalleriaPostPhoto").ModalGalleriaPostPhoto(ids[1])).Single();
            // The content type follows the extension: ".png" gives image/png.
            var bytes = ((FileContentResult)A("CarregarFotoPost").CarregarFotoPost(foto.Referencia, foto.NomeOriginal, Vazio));
            Assert.Equal(new object[] { "image/png", "png" }, new object[] { bytes.ContentType, Encoding.UTF8.GetString(bytes.FileContents) });

            // A foto guardada só no banco (sem referência) tem o seu link, e um nome sem extensão também se baixa.
            Contexto.Sql("update arquivo set referencia = null where id = " + foto.IdArquivo);
            // RenderizarFotosPost is given the controller's own Url helper; with the reference
            // cleared, the rendered markup must carry the stream id.
            var arquivo = A("RenderizarFotosPost");
            Assert.Contains("id=" + foto.IdStream, arquivo.RenderizarFotosPost(ids[1], arquivo.Url).ToString());
            // Here "foto" has no extension and the reference is empty, so the file is served by
            // stream id as application/octet-stream.
            Assert.Equal("application/octet-stream", ((FileContentResult)A("CarregarFotoPost").CarregarFotoPost("", "foto", foto.IdStream)).ContentType);
        }

        // J36: um anexo que não se grava desfaz a postagem; no projeto novo (Upload), também o projeto.
        [Fact]
        public void AnexoVazioDesfazPostagemEProjetoNovo()
        {
            var nome = Contexto.Unico("Vazio");
            var projeto = CriarProjeto(nome, Status(nome));
            var postagem = Postar(projeto);
            // The error message is ArquivoVazio formatted with the rejected file's name.
            var r = A("UploadAnexo").UploadAnexo(Arquivo("vazio.txt", ""), postagem, projeto, Classificacao(nome, false));
            Assert.Equal(string.Format(Dominio.Mensagens.Documentos.ArquivoVazio, "vazio.txt"), Contexto.Valor(r, "Erros"));
            // The failed attachment removes the post it was meant for.
            Assert.Equal(0, Contexto.Escalar("select count(*) from postagem where id = " + postagem));

            // A fresh post is needed because the previous one no longer exists.
            postagem = Postar(projeto);
            Assert.Equal(true, Sucesso(A("Upload").Upload(Arquivo("ok.txt", "ok"), projeto, postagem)));
            // Through Upload, a failure also takes the project away, even though an earlier upload
            // to it had succeeded.
            Assert.Equal(false, Sucesso(A("Upload").Upload(Arquivo("vazio.txt", ""), projeto, postagem)));
            Assert.Equal(0, Contexto.Escalar("select count(*) from projeto where id = " + projeto));
        }

        // J36: templates novos (campos obrigatórios), o nome repetido e as versões.
        [Fact]
        public void TemplateIncluiVerificaRepetidoEVersoes()
        {
            var nome = Contexto.Unico("Modelo");
            var classificacao = Classificacao(nome, true);
            var taxonomia = Taxonomia(classificacao);
            // Classification 0 is refused with the required-field message for "Classificação",
            // before anything is stored.
            Assert.Equal(string.Format(Dominio.Mensagens.Comum.DeveSerPreenchida, "Classificação"), Contexto.Valor(A("UploadArquivo").UploadArquivo(Arquivo("a.docx", "a"), taxonomia, 0), "Erros"));
            // The template's file name is the unique name plus ".docx"; the existence check below
            // looks it up under that name.
            Assert.Equal(true, Sucesso(A("UploadArquivo").UploadArquivo(Arquivo(nome + ".docx", "v1"), taxonomia, classificacao)));
            // A version upload with file id 0 and an empty previous name is also reported as a
            // success.
            Assert.Equal(true, Sucesso(A("UploadVersaoArquivoTemplate").UploadVersaoArquivoTemplate(Arquivo("b.xlsx", "b"), 0, taxonomia, classificacao, "", "Outro", true)));

            // Case does not matter for the check: the upper-cased name and extension still find
            // the template stored in lower case.
            var existente = A("VerificarTemplateExistente").VerificarTemplateExistente(nome.ToUpper() + ".DOCX", classificacao);
            Assert.Equal(true, Contexto.Valor(existente, "Existe"));
            // An unused name answers Sucesso true instead of Existe.
            Assert.Equal(true, Sucesso(A("VerificarTemplateExistente").VerificarTemplateExistente("c.docx", classificacao)));

            // The ArquivoDto returned with "Existe" supplies the id that both later version
            // uploads target.
            var id = ((ArquivoDto)Contexto.Valor(existente, "Arquivo")).IdArquivo;
            Assert.Equal(true, Sucesso(A("UploadVersaoArquivoTemplate").UploadVersaoArquivoTemplate(Arquivo("v2.docx", "v2"), id, taxonomia, classificacao, nome + ".docx", "Dois", false)));
            Assert.Equal(true, Sucesso(A("UploadVersaoTemplate").UploadVersaoTemplate(Arquivo("v3.docx", "v3"), id, classificacao, "v2.docx", "Três")));
            var historico = Contexto.Modelo<IEnumerable<HistoricoArquivoDto>>(C<TemplatesController>("ListarHistoricoArquivo").ListarHistoricoArquivo(id, 0, 0, 1)).ToList();
            // The history lists versions 1, 2 and 3 in that order, and each entry's reference
            // downloads exactly the bytes uploaded for it.
            Assert.Equal(new[] { "1 v1", "2 v2", "3 v3" }, historico.Select(h => h.Versao + " " + Baixar(h.Referencia, h.NomeArquivo, Vazio)));
        }

        // J38: os arquivos da postagem com o tamanho somado e o e-mail guardado com eles.
        [Fact]
        public void ArquivosDaPostagemVaoPorEmail()
        {
            var nome = Contexto.Unico("Email");
            var ids = Documento(nome, Classificacao(nome, false), "ata.pdf", "12345");
            var anexo = Anexos(ids[1]).Single();
            // The total is summed from the referenced files' stored sizes: one 5-byte file gives 5
            // as a long.
            Assert.Equal(5L, Contexto.Valor(A("ObterTamanhoTotal").ObterTamanhoTotal(new List<EmailArquivoPesquisaDto> { new EmailArquivoPesquisaDto { Referencia = anexo.Referencia } }), "Total"));

            var email = new EnviarArquivoEmailModel { Assunto = nome, Conteudo = "Segue", PostagemId = ids[1], ArquivosSelecionados = new[] { anexo.Referencia } };
            // With no recipients, exactly one error comes back: the required message for
            // "Destinatário".
            Assert.Equal(string.Format(Dominio.Mensagens.Comum.DeveSerPreenchido, "Destinatário"), ((IEnumerable<string>)Contexto.Valor(A("EnviarArquivosEmail").EnviarArquivosEmail(email), "Erros")).Single());
            email.Destinatarios = "ana@lansazo.example";
            Assert.Equal(true, Sucesso(A("EnviarArquivosEmail").EnviarArquivosEmail(email)));
            // A successful send records the file name in email_arquivo, tied to the sent e-mail
            // found here by its unique subject.
            Assert.Equal(1, Contexto.Escalar("select count(*) from email_arquivo x join email_enviado e on e.id = x.email_enviado_id where x.nome = 'ata.pdf' and e.assunto = '" + nome + "'"));
            email.ArquivosSelecionados = null;
            // With no files selected, the same message is refused.
            Assert.Equal(false, Sucesso(A("EnviarArquivosEmail").EnviarArquivosEmail(email)));
        }

        // J39: navegação (departamento, taxonomia, documentos) e busca, detalhe e histórico, troca
        // da classificação, exclusão de versão (a última não) e do documento, com o aviso na postagem.
        [Fact]
        public void DocumentosNavegaDetalhaAlteraEExclui()
        {
            var nome = Contexto.Unico("Doc");
            var classificacao = Classificacao(nome, false);
            var ids = Documento(nome, classificacao, "laudo.pdf", "1");
            var taxonomia = Taxonomia(classificacao);
            var arquivo = Anexos(ids[1]).Single();
            // The second version is not asserted here; the detail below confirms it by reporting 2
            // versions.
            A("UploadVersaoDocumento").UploadVersaoDocumento(Arquivo("laudo.pdf", "2"), arquivo.IdArquivo, ids[1], ids[0], classificacao, "laudo.pdf", "Dois");

            System.Func<FiltroDocumentoModel, List<Dominio.DTO.DocumentoDto>> projeto = f =>
                Contexto.Modelo<ResultadoBuscaDocumentoModel>(C<DocumentosController>("Projeto").Projeto(f)).Documentos;
            // With no level given, the project's root shows folders, one per department; level 2
            // shows the department's taxonomies, and level 3 the documents under one taxonomy.
            Assert.Contains(projeto(new FiltroDocumentoModel { ProjetoId = ids[0] }), d => d.Pasta && d.DepartamentoId == 1);
            Assert.Contains(projeto(new FiltroDocumentoModel { ProjetoId = ids[0], Nivel = 2, DepartamentoId = 1 }), d => d.Pasta && d.TaxonomiaId == taxonomia);
            Assert.Equal("laudo.pdf", projeto(new FiltroDocumentoModel { ProjetoId = ids[0], Nivel = 3, DepartamentoId = 1, TaxonomiaId = taxonomia }).Single().Nome);
            var busca = Contexto.Modelo<ResultadoBuscaDocumentoModel>(C<DocumentosController>("Index").Index(new FiltroDocumentoModel { Termo = nome }));
            // A term search sets BuscaTermo and finds the single document whose classification
            // keywords hold the unique name.
            Assert.Equal(new object[] { true, arquivo.IdArquivo }, new object[] { busca.BuscaTermo, busca.Documentos.Single().Id });

            var detalhe = Contexto.Modelo<DetalheDocumentoModel>(C<DocumentosController>("Detalhe").Detalhe(new DetalheDocumentoModel { ArquivoId = arquivo.IdArquivo }));
            // The taxonomy and its classification share the unique name, because the Classificacao
            // helper names both from it.
            Assert.Equal(new object[] { nome, nome, 2, ids[0] }, new object[] { detalhe.Taxonomia.Nome, detalhe.ClassificacaoTaxonomia.Nome, detalhe.Arquivo.Versoes, detalhe.Arquivo.ProjetoId });
            Assert.Contains(detalhe.Taxonomias, t => t.Id == taxonomia);

            var outra = Classificacao(nome + " B", false);
            // Reclassifying keeps the same file row and only moves it to the other classification.
            C<DocumentosController>("AlterarDadosTaxonomia", "POST").AlterarDadosTaxonomia(new DadosTaxonomiaModel { ArquivoId = arquivo.IdArquivo, ClassificacaoTaxonomiaId = outra });
            Assert.Equal(outra, Contexto.Escalar("select classificacao_taxonomia_id from arquivo where id = " + arquivo.IdArquivo));

            var versoes = Contexto.Modelo<IEnumerable<HistoricoArquivoDto>>(C<DocumentosController>("ListarHistoricoArquivo").ListarHistoricoArquivo(arquivo.IdArquivo, 0, 1, 1)).ToList();
            // Deletions take an ArquivoDto, so each history entry is mapped to one that carries
            // the original post's id.
            System.Func<HistoricoArquivoDto, ArquivoDto> dto = h => new ArquivoDto { IdArquivo = h.IdArquivo, IdHistoricoArquivo = h.HistoricoId, NomeOriginal = h.NomeArquivo, PostagemId = ids[1] };
            // Deleting the first listed entry is refused, while deleting the second succeeds and
            // leaves a single history row.
            Assert.Equal(false, Sucesso(C<DocumentosController>("ExcluirVersaoDocumento", "POST").ExcluirVersaoDocumento(dto(versoes[0]))));
            Assert.Equal(true, Sucesso(C<DocumentosController>("ExcluirVersaoDocumento", "POST").ExcluirVersaoDocumento(dto(versoes[1]))));
            Assert.Equal(1, Contexto.Escalar("select count(*) from historico_arquivo where arquivo_id = " + arquivo.IdArquivo));

            // Deleting the document through its remaining entry removes the attachment and writes
            // a notice naming the file into the post's content.
            Assert.Equal(true, Sucesso(C<DocumentosController>("ExcluirDocumento", "POST").ExcluirDocumento(dto(versoes[0]))));
            Assert.Empty(Anexos(ids[1]));
            Assert.Equal(1, Contexto.Escalar("select count(*) from postagem where conteudo like '%laudo.pdf foi excluído%' and id = " + ids[1]));
        }

        // J40: navegação e detalhe dos templates, exclusões e os diálogos de inclusão.
        [Fact]
        public void TemplatesNavegaExcluiEAbreDialogos()
        {
            var nome = Contexto.Unico("Tpl");
            var classificacao = Classificacao(nome, true);
            var taxonomia = Taxonomia(classificacao);
            A("UploadArquivo").UploadArquivo(Arquivo("t.docx", "1"), taxonomia, classificacao);
            var id = Contexto.Escalar("select id from arquivo where classificacao_taxonomia_id = " + classificacao);
            // The new version is uploaded with an empty description, and the template's history
            // then holds two entries.
            A("UploadVersaoTemplate").UploadVersaoTemplate(Arquivo("t.docx", "2"), id, classificacao, "t.docx", "");

            // An empty filter at the template root lists the taxonomy as a folder; level 2 with
            // department and taxonomy lists the template itself.
            var raiz = Contexto.Modelo<ResultadoBuscaDocumentoModel>(C<TemplatesController>("Index").Index(new FiltroDocumentoModel()));
            Assert.Contains(raiz.Documentos, d => d.Pasta && d.TaxonomiaId == taxonomia);
            var pasta = Contexto.Modelo<ResultadoBuscaDocumentoModel>(C<TemplatesController>("Pesquisa").Pesquisa(new FiltroDocumentoModel { Nivel = 2, DepartamentoId = 1, TaxonomiaId = taxonomia }));
            Assert.Equal(id, pasta.Documentos.Single().Id);
            Assert.Equal(nome, Contexto.Modelo<DetalheDocumentoModel>(C<TemplatesController>("Detalhe").Detalhe(new DetalheDocumentoModel { ArquivoId = id })).Taxonomia.Nome);

            var ultima = Contexto.Escalar("select max(id) from historico_arquivo where arquivo_id = " + id);
            // Deleting the latest history entry is refused, while deleting the whole template
            // removes its arquivo row.
            Assert.Equal(false, Contexto.Valor(C<TemplatesController>("ExcluirVersaoTemplate", "POST").ExcluirVersaoTemplate(new ArquivoDto { IdArquivo = id, IdHistoricoArquivo = ultima }), "Success"));
            Assert.Equal(true, Contexto.Valor(C<TemplatesController>("ExcluirTemplate", "POST").ExcluirTemplate(new ArquivoDto { IdArquivo = id }), "Success"));
            Assert.Equal(0, Contexto.Escalar("select count(*) from arquivo where id = " + id));

            Assert.Contains(Contexto.Modelo<TemplateModel>(C<TemplatesController>("CarregarModalTemplate").CarregarModalTemplate()).Taxonomias, t => t.Id == taxonomia);
            // The taxonomy dialog reports the name of department 1, and the classification dialog
            // offers three privacy levels.
            Assert.Equal("Aquisição de Terrenos", Contexto.Modelo<TemplateModel>(C<TemplatesController>("CarregarModalTaxonomia").CarregarModalTaxonomia()).NomeDepartamento);
            Assert.Equal(3, Contexto.Modelo<TemplateModel>(C<TemplatesController>("CarregarModalClassificacao").CarregarModalClassificacao(taxonomia, nome)).Privacidades.Count());
        }

        // J41: pasta e classificação pela inclusão rápida (a pasta pede a pai) e as consultas.
        [Fact]
        public void TaxonomiaEClassificacaoRapidas()
        {
            var nome = Contexto.Unico("Rapida");
            var classificacao = Classificacao(nome, true);
            var pai = Taxonomia(classificacao);
            // One controller instance serves both Salvar calls.
            var t = C<TaxonomiaController>("Salvar", "POST");
            // A child taxonomy without TaxonomiaPaiId is refused; with the parent set it is saved.
            Assert.Equal(false, Contexto.Valor(t.Salvar(new TaxonomiaModel { TaxonomiaNome = nome + " filha", Template = true }), "Success"));
            Assert.Equal(true, Contexto.Valor(t.Salvar(new TaxonomiaModel { TaxonomiaNome = nome + " filha", TaxonomiaPaiId = pai, Template = true }), "Success"));
            // The saved child is a template taxonomy under the parent and is linked to department
            // 1.
            Assert.Equal(1, Contexto.Escalar("select count(*) from taxonomia t join taxonomia_departamento d on d.taxonomia_id = t.id and d.departamento_id = 1 where t.template and t.taxonomia_pai_id = " + pai));
            // A classification that has only a taxonomy and a privacy, with no name, is refused.
            Assert.Equal(false, Contexto.Valor(C<TaxonomiaController>("SalvarClassificacao", "POST").SalvarClassificacao(new ClassificacaoModel { TaxonomiaId = pai, PrivacidadeId = 1 }), "Success"));

            var lista = (IEnumerable<ClassificacaoTaxonomiaDto>)((JsonResult)C<TaxonomiaController>("ListarClassificacaoTaxonomia").ListarClassificacaoTaxonomia(pai)).Data;
            Assert.Equal(classificacao, lista.Single().Id);
            var dados = (ClassificacaoTaxonomiaDto)((JsonResult)C<TaxonomiaController>("ObterDadosClassificacao").ObterDadosClassificacao(classificacao)).Data;
            // Privacy id 1, used by the Classificacao helper, is reported as "Pública".
            Assert.Equal(new object[] { nome, "Pública" }, new object[] { dados.NomeTaxonomia, dados.NomePrivacidade });
        }
    }
}
