/*
 * Integration tests for the contacts controller covering list filters, create and edit, validation
 * and duplicate documents, ratings, links to projects and posts, and vCard export. The helpers
 * create categories and cities through AdminController, save contacts through the contacts screen
 * action, and read anonymous JSON lists by reflection. Categoria, Cidade, Salvar and Itens are
 * internal, so other test classes can reuse them. Some tests change database rows directly (the
 * admin flag, a rating's owner, confidentiality, an authorization row) and restore them in finally
 * blocks, so the state comes back even when an assertion fails.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Web.Mvc;
using Lansazo.AlphaBook.Controllers;
using Lansazo.AlphaBook.Dominio;
using Lansazo.AlphaBook.Dominio.DTO;
using Lansazo.AlphaBook.Models.Admin.CategoriaContato;
using Lansazo.AlphaBook.Models.Admin.Cidade;
using Lansazo.AlphaBook.Models.Contatos;
using Lansazo.AlphaBook.Models.Home;
using Lansazo.AlphaBook.Tests.Apoio;
using Xunit;

namespace Lansazo.AlphaBook.Tests
{
    /// <summary>
    /// Contatos (J26-J29): lista, cadastro, avaliações, postagens, projetos e exportação.
    /// </summary>
    public class ContatoTests : Teste
    {
        private static ContatosController Contatos(string acao, string metodo = "GET")
        {
            // Builds the controller as a GET unless told otherwise; the writing actions pass
            // "POST".
            return Contexto.Criar<ContatosController>(acao, metodo);
        }

        internal static int Categoria(string nome)
        {
            // Id 0 marks a new category; its id comes back in the "Id" field of the JSON result.
            var r = Contexto.Criar<AdminController>("SalvarCategoriaContato", "POST").SalvarCategoriaContato(new CategoriaContatoModel { Id = 0, Nome = nome });
            return (int)Contexto.Valor(r, "Id");
        }

        internal static int Cidade(string nome, string uf)
        {
            // The SalvarCidade result is not read; the new city's id is looked up by its name.
            Contexto.Criar<AdminController>("SalvarCidade", "POST").SalvarCidade(new CidadeModel { Nome = nome, SiglaEstado = uf });
            return (int)Contexto.Escalar(string.Format("select id from cidade where nome = '{0}'", nome));
        }

        /// <summary>
        /// Salva o contato pela tela e devolve o id dele.
        /// </summary>
        internal static long Salvar(ContatoModel contato)
        {
            // The same action inserts and updates: saving an already-loaded contact returns its
            // existing id, as in the edit test.
            var r = Contatos("SalvarContato", "POST").SalvarContato(contato);
            Assert.Equal(true, Contexto.Valor(r, "Result"));
            return (long)Contexto.Valor(r, "Id");
        }

        private static ContatoModel Editar(long id)
        {
            // Loads the edit model, with the second argument always null.
            return Contexto.Modelo<ContatoModel>(Contatos("EditarContato").EditarContato(id, null));
        }

        private static List<string> Nomes(ActionResult resultado)
        {
            // Keeps the list order, so assertions on these names check the order as well as the
            // contents.
            return Contexto.Modelo<IEnumerable<ContatoDto>>(resultado).Select(c => c.Nome).ToList();
        }

        /// <summary>
        /// Um campo de cada item de uma lista JSON anônima.
        /// </summary>
        internal static List<object> Itens(ActionResult resultado, string campo)
        {
            // Anonymous objects are read by reflection; a field name that does not exist makes
            // GetProperty return null, so the call throws.
            return ((IEnumerable<object>)((JsonResult)resultado).Data).Select(i => i.GetType().GetProperty(campo).GetValue(i, null)).ToList();
        }

        // J26: a lista filtra por termo, tipo de contato e estado; impressão e seleção (os que não são do projeto).
        [Fact]
        public void ListaFiltraImprimeESeleciona()
        {
            var nome = Contexto.Unico("Contato");
            var tipoA = Categoria(nome + " tipo A");
            var tipoB = Categoria(nome + " tipo B");
            var projeto = ProjetoTests.CriarProjeto(nome, ProjetoTests.Status(nome));
            // Contact A has a city in SP and belongs to the project; contact B has only the state
            // RJ and no city.
            Salvar(new ContatoModel { NomeContato = nome + " A", IdTipoContato = tipoA, CidadeId = Cidade(nome, "SP"), Projeto = new ProjetoDto { Id = projeto } });
            Salvar(new ContatoModel { NomeContato = nome + " B", IdTipoContato = tipoB, Estado = "RJ" });

            // Index with no argument returns a filter model with HomeInicial true and PodeImprimir
            // false.
            var filtro = Contexto.Modelo<FiltroContatoModel>(Contatos("Index").Index(null));
            Assert.Equal(new object[] { true, false }, new object[] { filtro.HomeInicial, filtro.PodeImprimir });
            Assert.Contains(filtro.TiposContato, t => t.Value == tipoB.ToString());

            // Filtering by term alone returns both contacts, in the order A then B.
            Assert.Equal(new[] { nome + " A", nome + " B" }, Nomes(Contatos("ListarContatos").ListarContatos(new FiltroContatoModel { TermoBusca = nome, Pagina = 1 })));
            Assert.Equal(new[] { nome + " A" }, Nomes(Contatos("ListarContatos").ListarContatos(new FiltroContatoModel { TermoBusca = nome, TiposContatosSelecionadas = new[] { tipoA.ToString() } })));
            // The print variant renders its own partial view; its state filter with RJ and MG
            // returns only B, whose state is RJ.
            var impressao = (PartialViewResult)Contatos("ListarContatosT").ListarContatosT(new FiltroContatoModel { TermoBusca = nome, UfsSelecionados = new[] { "RJ", "MG" } });
            Assert.Equal("~/Views/Contatos/ContatosListaImpressao.cshtml", impressao.ViewName);
            Assert.Equal(new[] { nome + " B" }, Nomes(impressao));

            Assert.Equal("principal", Contexto.Modelo<FiltroContatoModel>(Contatos("SelecionarContato").SelecionarContato(projeto, "principal")).TipoModal);
            var selecao = Contexto.Modelo<SelecaoContatoDto>(Contatos("ListarContatosSelecionar").ListarContatosSelecionar(
                new FiltroContatoModel { TermoBusca = nome, IdProjeto = projeto, TipoModal = "principal" }));
            // The selection list leaves out A because A is already on the project, and the modal
            // type passes through unchanged.
            Assert.Equal(new object[] { "principal", nome + " B" }, new object[] { selecao.Tipo, selecao.Contatos.Single().Nome });
        }

        // J27: inclui com telefone, cidade e confidencialidade, mostra, edita; categoria e cidades da tela.
        [Fact]
        public void ContatoIncluiMostraEEdita()
        {
            var nome = Contexto.Unico("Contato");
            var categoria = Categoria(nome);
            var cidade = Cidade(nome, "SP");
            var novo = Contexto.Modelo<ContatoModel>(Contatos("AdicionarContato").AdicionarContato());
            Assert.Contains(novo.Categorias, c => c.Id == categoria);
            // The new-contact form lists the category just created and offers exactly two phone
            // types, in this order.
            Assert.Equal(new[] { "Comercial", "Celular" }, novo.TiposTelefone.Select(t => t.Text));

            var id = Salvar(new ContatoModel
            {
                NomeContato = nome, IdTipoContato = categoria, CpfCnpj = "529.982.247-25", Email = "a@b.example", CEP = "01310-100", CidadeId = cidade,
                Estado = "SP", Telefones = new[] { new TelefoneDTO { DDD = "11", Numero = "9999-8888", IdTipoTelefone = 3 }, new TelefoneDTO { Numero = "" } },
                Confidencialidade = ConfidencialidadeContato.Departamento, IdDepartamentoConfidencialidade = 1
            });
            var contato = Editar(id);
            // CPF and CEP come back as digits only, for example "529.982.247-25" becomes
            // "52998224725"; department confidentiality names the department, and the creator can
            // still see the data.
            Assert.Equal(new object[] { nome, "52998224725", "01310100", nome, "SP", "Dados restritos a Aquisição de Terrenos.", true },
                         new object[] { contato.NomeContato, contato.CpfCnpj, contato.CEP, contato.Cidade, contato.Estado, contato.TextoConfidencialidade, contato.PodeVerDadosConfidenciais });
            // Only one phone remains: the entry with an empty number is dropped, and "9999-8888"
            // is stored as "99998888" with type 3 shown as "Celular".
            Assert.Equal("Celular 11 99998888", string.Join("|", contato.Telefones.Select(t => t.DescricaoTipoTelefone + " " + t.DDD + " " + t.Numero)));

            contato.NomeContato = nome + " II";
            // A null phone list on save leaves the contact with no phones, and the user id list
            // includes 0, while the confidentiality text names a single user.
            contato.Telefones = null;
            contato.Confidencialidade = ConfidencialidadeContato.Usuarios;
            contato.UsuariosConfidencialidadeIds = new long[] { 1, 0 };
            Assert.Equal(id, Salvar(contato));
            contato = Editar(id);
            Assert.Equal(new object[] { nome + " II", 0, "Dados restritos a Administrador AlphaBook." },
                         new object[] { contato.NomeContato, contato.Telefones.Length, contato.TextoConfidencialidade });

            Assert.Equal(nome, Contexto.Valor(Contatos("ObterCategoria").ObterCategoria(categoria), "Nome"));
            // City autocomplete is limited by state: the city is found under SP and nothing is
            // returned under RJ.
            Assert.Equal(new object[] { nome }, Itens(Contatos("ListarCidadesAutocomplete", "POST").ListarCidadesAutocomplete(nome, new[] { "SP" }), "valor"));
            Assert.Empty(Itens(Contatos("ListarCidadesAutocomplete", "POST").ListarCidadesAutocomplete(nome, new[] { "RJ" }), "valor"));
        }

        // J27: sem nome e categoria, as mensagens; CPF/CNPJ e CRECI repetidos acusam o outro contato, não o próprio.
        [Fact]
        public void ContatoInvalidoEDocumentoRepetido()
        {
            var r = Contatos("SalvarContato", "POST").SalvarContato(new ContatoModel { NomeContato = " " });
            // A name of only spaces counts as empty, and both messages come back in this order.
            Assert.Equal(new[] { "O campo Nome deve ser preenchido.", "O campo Categoria deve ser selecionado." }, (IEnumerable<string>)Contexto.Valor(r, "Mensagens"));

            var nome = Contexto.Unico("Contato");
            var cnpj = "11.222.333/0001-81";
            var creci = Contexto.Unico("CRECI");
            var id = Salvar(new ContatoModel { NomeContato = nome, IdTipoContato = Categoria(nome), CpfCnpj = cnpj, CRECI = creci });

            // A matching CPF/CNPJ reports the other contact's name with RequerSenha true and
            // IsReturnCreci false.
            r = Contatos("ValidarCpfCnpj", "POST").ValidarCpfCnpj(new ContatoModel { CpfCnpj = cnpj });
            Assert.Equal(new object[] { true, true, nome, false },
                         new[] { "CpfCnpjExiste", "RequerSenha", "Nome", "IsReturnCreci" }.Select(c => Contexto.Valor(r, c)));
            // An unknown CPF/CNPJ combined with a repeated CRECI still reports a match, this time
            // flagged through IsReturnCreci.
            r = Contatos("ValidarCpfCnpj", "POST").ValidarCpfCnpj(new ContatoModel { CpfCnpj = "00.000.000/0000-00", CRECI = creci });
            Assert.Equal(new object[] { true, nome, true }, new[] { "CpfCnpjExiste", "Nome", "IsReturnCreci" }.Select(c => Contexto.Valor(r, c)));
            // With the contact's own IdContato, its CPF/CNPJ and CRECI do not count as a conflict.
            r = Contatos("ValidarCpfCnpj", "POST").ValidarCpfCnpj(new ContatoModel { IdContato = id, CpfCnpj = cnpj, CRECI = creci });
            Assert.Equal(new object[] { false, false }, new[] { "CpfCnpjExiste", "RequerSenha" }.Select(c => Contexto.Valor(r, c)));
        }

        // J28: avaliar de novo altera a avaliação do usuário; contagem por nota, média, filtros, nota inválida e exclusão.
        [Fact]
        public void AvaliacoesDoContato()
        {
            var nome = Contexto.Unico("Contato");
            var id = Salvar(new ContatoModel { NomeContato = nome, IdTipoContato = Categoria(nome) });
            var avaliacao = (long)Contexto.Valor(Contatos("Avaliar", "POST").Avaliar(null, id, 3, "bom"), "Id");
            // Passing the existing rating id updates that same rating instead of adding another
            // one.
            Assert.Equal(avaliacao, Contexto.Valor(Contatos("Avaliar", "POST").Avaliar(avaliacao, id, 4, "excelente corretor"), "Id"));

            var modelo = Contexto.Modelo<AvaliacaoContatoModel>(Contatos("ContatoAvaliacao").ContatoAvaliacao(id, avaliacao));
            // After the update, the earlier note 3 no longer counts: one excellent, zero good, and
            // an average of 4.
            Assert.Equal(new object[] { 1, 0, 4m, "excelente corretor" },
                         new object[] { modelo.NotasExcelente, modelo.NotasBom, modelo.MediaAvaliacao, modelo.MinhaAvaliacao.Comentario });
            Assert.Equal(4m, Editar(id).MediaAvaliacao);

            // The text filter "corretor" combined with notes 4 and 3 finds the updated rating,
            // credited to user 1 as an administrator.
            var lista = Contexto.Modelo<IEnumerable<AvaliacaoContatoDto>>(Contatos("ListarAvaliacoes").ListarAvaliacoes(id, 1, 1, 1, "corretor", new[] { 4, 3 }));
            Assert.Equal(new object[] { 1, true, "Administrador AlphaBook" }, new object[] { lista.Single().UsuarioLogadoId, lista.Single().Administrador, lista.Single().NomeUsuario.Trim() });
            // A note filter of 0 matches nothing.
            Assert.Empty(Contexto.Modelo<IEnumerable<AvaliacaoContatoDto>>(Contatos("ListarAvaliacoes").ListarAvaliacoes(id, null, null, 1, null, new[] { 0 })));
            Assert.Equal(4, ((AvaliacaoContatoDto)Contexto.Valor(Contatos("ObterAvaliacao").ObterAvaliacao(avaliacao), "Avaliacao")).Nota);

            var r = Contatos("Avaliar", "POST").Avaliar(null, id, 5, "");
            // A note of 5 returns the same message as an unselected note.
            Assert.Equal(new[] { "O campo Nota deve ser selecionado." }, (IEnumerable<string>)Contexto.Valor(r, "Mensagens"));

            // A avaliação de outro usuário só é excluída por um administrador.
            var outro = ProjetoAcompanhamentoTests.NovoUsuario(Contexto.Unico("avaliador").Replace(" ", ""), 4, null);
            // The rating is moved to a new user and user 1 loses the admin flag, so the deletion
            // below targets someone else's rating as a non-administrator.
            Contexto.Sql(string.Format("update contato_avaliacao set usuario_id = {0} where id = {1}; update usuario set administrador = false where id = 1", outro, avaliacao));
            try
            {
                var erro = Assert.Throws<System.Web.HttpException>(() => Contatos("ExcluirAvaliacao", "POST").ExcluirAvaliacao(avaliacao, id));
                // That deletion raises an HttpException with code 403.
                Assert.Equal(403, erro.GetHttpCode());
            }
            finally
            {
                // The admin flag is restored even if the assertions fail, and the restored
                // administrator can then delete the rating.
                Contexto.Sql("update usuario set administrador = true where id = 1");
            }

            Contatos("ExcluirAvaliacao", "POST").ExcluirAvaliacao(avaliacao, id);
            Assert.Empty(Contexto.Modelo<AvaliacaoContatoModel>(Contatos("ContatoAvaliacao").ContatoAvaliacao(id, null)).Avaliacoes);
        }

        // J29: projetos do contato, postagens feitas com ele, local, agenda e página do projeto.
        [Fact]
        public void ProjetosPostagensLocalEAgenda()
        {
            var nome = Contexto.Unico("Contato");
            var id = Salvar(new ContatoModel { NomeContato = nome, IdTipoContato = Categoria(nome), CidadeId = Cidade(nome, "MG") });
            var status = ProjetoTests.Status(nome);
            var p1 = ProjetoTests.CriarProjeto(nome + " P1", status);
            var p2 = ProjetoTests.CriarProjeto(nome + " P2", status);

            // The project search by name returns both projects' keys, in the order they were
            // created.
            Assert.Equal(new object[] { p1, p2 }, Itens(Contatos("ListarProjetos").ListarProjetos(nome), "chave"));
            Assert.Equal(true, Contexto.Valor(Contatos("AssociarProjetos", "POST").AssociarProjetos(id, new[] { p1, p2 }), "Result"));
            // Associating again with p2 and 0 replaces the earlier set, so P1 is no longer among
            // the contact's projects.
            Contatos("AssociarProjetos", "POST").AssociarProjetos(id, new[] { p2, 0 });
            Assert.DoesNotContain(nome + " P1", Editar(id).ItensProjetos);
            Assert.Contains(nome + " P2", Editar(id).ItensProjetos);

            // Before any post mentions the contact, the action returns null instead of an empty
            // list.
            Assert.Null(Contatos("ListarPostsContato").ListarPostsContato(id, true));
            // Three posts go to p2; only the first two carry the contact.
            foreach (var (texto, contato) in new[] { (nome + " 1", (long?)id), (nome + " 2", (long?)id), (nome + " 3", (long?)null) })
                Contexto.Criar<PostagemController>("Postar", "POST").Postar(new PostagemModel { ProjetoId = p2, Postagem = texto, PrivacidadeId = 1, DepartamentoId = 1, ContatoId = contato });
            var posts = Contexto.Modelo<IEnumerable<PostagemModel>>(Contatos("ListarPostsContato").ListarPostsContato(id, true));
            // Only the posts with the contact are listed, newest first.
            Assert.Equal(new[] { nome + " 2", nome + " 1" }, posts.Select(p => p.Postagem));

            Assert.Equal(nome, Contexto.Modelo<ContatoDto>(Contatos("ObterLocalContato", "POST").ObterLocalContato(id)).Cidade);
            // A compromise can be created from the agenda only when a project is given.
            Assert.True(Contexto.Modelo<ContatoAgendaModel>(Contatos("Agenda").Agenda(id, p2)).PodeCriarCompromisso);
            Assert.False(Contexto.Modelo<ContatoAgendaModel>(Contatos("Agenda").Agenda(id, null)).PodeCriarCompromisso);
            Assert.Equal("~/Views/Home/HomeProjeto.cshtml", ((PartialViewResult)Contatos("CarregarHomeProjeto").CarregarHomeProjeto(p2)).ViewName);
        }

        private static string Exportar(long id)
        {
            // Every export is checked for the text/vcard type before its stream is read as text.
            var arquivo = (FileStreamResult)Contatos("Exportar").Exportar(id);
            Assert.Equal("text/vcard", arquivo.ContentType);
            return new StreamReader(arquivo.FileStream).ReadToEnd();
        }

        // J29: o vCard leva os dados confidenciais só para quem os vê; sem a permissão, nada é exportado.
        [Fact]
        public void ExportacaoDoContato()
        {
            var nome = Contexto.Unico("Contáto");
            var id = Salvar(new ContatoModel
            {
                NomeContato = nome, NomeEmpresa = "Imob; Ltda", IdTipoContato = Categoria(nome), Email = "c@d.example", Endereco = "Rua X",
                Numero = 10, CidadeId = Cidade(nome, "PR"), Estado = "PR", Telefones = new[] { new TelefoneDTO { DDD = "41", Numero = "3333-4444", IdTipoTelefone = 1 } }
            });
            // The download name drops the accent from the contact's name: "á" becomes "a", with
            // ".vcf" appended.
            Assert.Equal(nome.Replace("á", "a") + ".vcf", ((FileStreamResult)Contatos("Exportar").Exportar(id)).FileDownloadName);
            // The card uses CRLF endings, including a final one. The ";" in the company name and
            // the "," between street and number are escaped with a backslash, and DDD 41 with
            // "3333-4444" is written as "(41) 33334444" under WORK,VOICE.
            Assert.Equal(string.Join("\r\n", "BEGIN:VCARD", "VERSION:3.0", "N:" + nome + ";;;;", "FN:" + nome, "ORG:Imob\\; Ltda", "CATEGORIES:" + nome,
                                     "TEL;TYPE=WORK,VOICE:(41) 33334444", "EMAIL;TYPE=INTERNET:c@d.example", "ADR;TYPE=WORK:;;Rua X\\, 10;" + nome + ";PR;;Brasil", "END:VCARD", ""),
                         Exportar(id));

            Contexto.Criar<AdminController>("SalvarUsuario", "POST").SalvarUsuario(new UsuarioDto { Login = nome, Nome = "Outro", DepartamentoId = 2, IdCargo = 8 });
            // With confidentiality 1 and another user as creator, user 1 can no longer see the
            // confidential data.
            Contexto.Sql(string.Format("update contato set confidencialidade = 1, usuario_criador_id = (select id from usuario where login = '{0}') where id = {1}", nome, id));
            Assert.False(Editar(id).PodeVerDadosConfidenciais);
            // The export then leaves out the phone line.
            Assert.DoesNotContain("TEL", Exportar(id));

            // Without this authorization row, Exportar returns null.
            Contexto.Sql("delete from autorizacao where funcionalidade = 16 and secao = 7 and acao = 6");
            try
            {
                Assert.Null(Contatos("Exportar").Exportar(id));
            }
            finally
            {
                // The same authorization row is inserted back, even if the assertion fails.
                Contexto.Sql("insert into autorizacao values (1, true, 7, 16, 6)");
            }
        }
    }
}
