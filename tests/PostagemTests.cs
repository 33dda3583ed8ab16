/*
 * Drives posting, the project feed, links between posts and projects, and the general search
 * through PostagemController, TimelineController and ResultadoBuscaController. Data is prepared
 * partly through the controllers and partly by direct SQL on the test database. P and T build a
 * controller set up for one action and method. Postar sends a model and returns the raw result, or
 * in its short form the new id, and Posts unwraps a view model into a list. Most tests post and
 * then read back through the Home feed, newest first. Two tests change the thread culture or user
 * 1's administrator flag and restore them in finally blocks.
 */
using System.Collections.Generic;
using System.Linq;
using System.Web.Mvc;
using Lansazo.AlphaBook.Controllers;
using Lansazo.AlphaBook.Dominio;
using Lansazo.AlphaBook.Dominio.DTO;
using Lansazo.AlphaBook.Dominio.DTO.Projeto;
using Lansazo.AlphaBook.Dominio.Mensagens;
using Lansazo.AlphaBook.Models.Home;
using Lansazo.AlphaBook.Tests.Apoio;
using Xunit;
using static Lansazo.AlphaBook.Tests.ProjetoTests;

namespace Lansazo.AlphaBook.Tests
{
    /// <summary>
    /// Postagens, linha do tempo e busca geral (J32-J35).
    /// </summary>
    public class PostagemTests : Teste
    {
        /// <summary>
        /// Builds a PostagemController for the given action and HTTP method, defaulting to GET
        /// unless the action writes.
        /// </summary>
        private static PostagemController P(string acao, string metodo = "GET")
        {
            return Contexto.Criar<PostagemController>(acao, metodo);
        }

        /// <summary>
        /// Same as P but for TimelineController, which serves the feed, likes, details, attachments
        /// and deletion.
        /// </summary>
        private static TimelineController T(string acao, string metodo = "GET")
        {
            return Contexto.Criar<TimelineController>(acao, metodo);
        }

        private static ActionResult Postar(PostagemModel model)
        {
            // Returns the raw result, so tests can read either the error list or the new id from
            // it.
            return P("Postar", "POST").Postar(model);
        }

        /// <summary>
        /// Posta pela tela e devolve o id da postagem.
        /// </summary>
        private static long Postar(long projetoId, string texto, int privacidade = 1)
        {
            // DepartamentoId 1 is always sent, so this short form also passes validation when a
            // department privacy such as 3 is chosen.
            var r = Postar(new PostagemModel { ProjetoId = projetoId, Postagem = texto, PrivacidadeId = privacidade, DepartamentoId = 1 });
            // The posting action reports success under a lowercase "success" key; a false or
            // missing value fails the caller's test here.
            Assert.Equal(true, Contexto.Valor(r, "success"));
            return (long)Contexto.Valor(r, "idPostagem");
        }

        private static List<PostagemModel> Posts(ActionResult r)
        {
            // Materialises the view model so tests can index posts by position, newest first.
            return Contexto.Modelo<IEnumerable<PostagemModel>>(r).ToList();
        }

        // J32: os formulários (simples e completo) e postagens pública, do departamento e para
        // usuários, com projetos associados, contato e lembrete.
        [Fact]
        public void PostagemCriaComPrivacidadesEDestinatarios()
        {
            var nome = Contexto.Unico("Post");
            var projeto = NovoProjeto(nome);
            var outro = NovoProjeto(nome + " B");
            var simples = Contexto.Modelo<PostagemModel>(P("PostSimples").PostSimples(projeto, null));
            // The simple form shows the project name and confidentiality, and offers privacy id 5
            // among its choices.
            Assert.Equal(new object[] { nome, true, true }, new object[] { simples.NomeProjeto, simples.ExibirConfidencialidade, simples.Privacidades.Any(p => p.Id == 5) });
            // CriarPost takes the project id as a string and returns the full form partial.
            Assert.Equal("PostCompleto", ((PartialViewResult)P("CriarPost").CriarPost(projeto.ToString(), 7)).ViewName);

            // Spaces are removed from the generated name so it can serve as a login.
            var login = Contexto.Unico("maria").Replace(" ", "");
            var maria = ProjetoAcompanhamentoTests.NovoUsuario(login, 4, 1);
            Contexto.Sql("insert into contato (nome) values ('" + nome + "')");
            // The contact id is read back by its name, which is unique to this run.
            var contato = Contexto.Escalar("select id from contato where nome = '" + nome + "'");
            Postar(projeto, "Pública");
            Postar(new PostagemModel { ProjetoId = projeto, Postagem = "Departamento", PrivacidadeId = 3, DepartamentoId = 2 });
            // One post combines specific-user privacy, a second associated project, a contact, a
            // notification flag and a reminder date, so the assertions below check all of them on
            // a single record.
            var r = Postar(new PostagemModel
            {
                ProjetoId = projeto, Titulo = "Para Maria", Postagem = "Usuários", PrivacidadeId = 5, UsuariosEspecificosIds = new[] { maria },
                IdsProjetosAssociados = new[] { outro.ToString() }, ContatoId = contato, Notificacao = true, DataLembrete = new System.DateTime(2030, 1, 2)
            });
            var id = (long)Contexto.Valor(r, "idPostagem");
            // The surname is replaced with HTML after posting, to check that user names are
            // encoded when the list is rendered.
            Contexto.Sql("update usuario set sobrenome = '<b>Silva</b>' where id = " + maria);

            var posts = Posts(T("Home").Home(null, projetoId: projeto));
            // The three posts come back in reverse order of posting, and privacy ids 5, 3 and 1
            // map to the names asserted next.
            Assert.Equal(new[] { "Usuários", "Departamento", "Pública" }, posts.Select(p => p.Postagem));
            Assert.Equal(new[] { "Usuários específicos", "Departamento", "Pública" }, posts.Select(p => p.NomePrivacidade));
            // Department 2, chosen for the department post, is shown by its name.
            Assert.Equal("Incorporação", posts[1].DepartamentoPrivacidade);
            // Login and surname are joined in one list item, with the surname's tags escaped as
            // &lt; and &gt;.
            Assert.Contains("<li>" + login + " &lt;b&gt;Silva&lt;/b&gt;</li>", posts[0].UsuariosEspecificos);
            // ProjetosAssociados counts 2: the main project plus the one associated when posting.
            Assert.Equal(new object[] { 2, contato, true, new System.DateTime(2030, 1, 2), nome },
                         new object[] { posts[0].ProjetosAssociados, posts[0].ContatoId, posts[0].Notificacao, posts[0].DataLembrete, posts[0].NomeProjeto });
            // The post also appears in the associated project's feed, as that project's only post.
            Assert.Equal(id, Posts(T("Home").Home(null, projetoId: outro)).Single().Id);
        }

        // J32: texto, confidencialidade, departamento e usuários obrigatórios conforme a privacidade.
        [Fact]
        public void PostagemInvalidaDevolveMensagens()
        {
            var projeto = NovoProjeto(Contexto.Unico("Post"));
            // Whitespace-only text counts as empty; with no privacy chosen, both messages come
            // back together, in this order.
            var r = Postar(new PostagemModel { ProjetoId = projeto, Postagem = " " });
            Assert.Equal(new[] { "O campo Postagem deve ser preenchido.", "O campo Confidencialidade deve ser selecionado." }, (IEnumerable<string>)Contexto.Valor(r, "error"));
            // Privacy 5 with an empty user list fails on the users field alone.
            r = Postar(new PostagemModel { ProjetoId = projeto, Postagem = "x", PrivacidadeId = 5, UsuariosEspecificosIds = new int[0] });
            Assert.Equal(new[] { "O campo Usuários deve ser selecionado." }, (IEnumerable<string>)Contexto.Valor(r, "error"));
        }

        // J32: uma postagem de protocolo leva a privacidade e os usuários da primeira postagem dele.
        [Fact]
        public void PostagemDeProtocoloLevaAPrivacidadeDaPrimeira()
        {
            var projeto = NovoProjeto(Contexto.Unico("Post"));
            var id = ProtocoloMapaTests.NovoProtocolo(projeto, "Protocolo", usuarios: new[] { 1 });
            // The follow-up is sent as public, with privacy 1, and linked to the protocol.
            var seguinte = (long)Contexto.Valor(Postar(new PostagemModel { ProjetoId = projeto, Postagem = "Andamento", PrivacidadeId = 1, ProtocoloId = id }), "idPostagem");
            var post = Posts(T("Home").Home(null, projetoId: projeto)).First();
            // The follow-up is stored with privacy 5, copied from the protocol's first post, and
            // typed as a protocol post.
            Assert.Equal(new object[] { seguinte, 5, TipoPostagem.Protocolo }, new object[] { post.Id, post.PrivacidadeId, post.Tipo });
        }

        // J32: a postagem de uma etapa da linha do tempo guarda o status anterior e o novo; a etapa
        // de uma postagem muda (só numa pública, e com etapa escolhida).
        [Fact]
        public void PostagemDeEtapaGuardaStatusEMudaDeEtapa()
        {
            var projeto = NovoProjeto(Contexto.Unico("Post"));
            var etapa = Etapa("Prospecção");
            var outra = Etapa("Negociação");
            var modal = Contexto.Modelo<PostagemModel>(P("PostEtapaLinhaTempo").PostEtapaLinhaTempo(projeto, etapa, 1));
            // The modal for a stage offers only that stage.
            Assert.Equal(etapa, modal.Etapas.Single().Etapa.Id);

            // This post is sent with department privacy 3, yet the assertion below shows both
            // timeline posts stored with privacy 1.
            Postar(new PostagemModel { ProjetoId = projeto, Postagem = "Início", PrivacidadeId = 3, LinhaTempo = true, EtapaId = etapa, StatusEtapaId = 3 });
            Postar(new PostagemModel { ProjetoId = projeto, Postagem = "Fim", PrivacidadeId = 1, LinhaTempo = true, EtapaId = etapa, StatusEtapaId = 6, EtapaConcluida = true });
            var posts = Posts(T("Home").Home(null, projetoId: projeto));
            // posts[0] is the concluding post: it records status 3, left by the first post, as its
            // previous status and 6 as its new one. The first post had no previous status.
            Assert.Equal(new long?[] { 3, 6, null, 3 }, new[] { posts[0].StatusEtapaDeId, posts[0].StatusEtapaParaId, posts[1].StatusEtapaDeId, posts[1].StatusEtapaParaId });
            Assert.Equal(new[] { 1, 1 }, posts.Select(p => p.PrivacidadeId));
            // The concluding post gets the completed-status CSS class.
            Assert.Equal("status-post-concluido", posts[0].ObterClasseCssStatusEtapa());

            var comum = Postar(projeto, "Comum");
            // a postagem que conclui a etapa a deixa aguardando aprovação (J25)
            var edicao = Contexto.Modelo<EtapaPostModel>(P("AlterarEtapaPost").AlterarEtapaPost(comum));
            // The edit model reports the post's project, public privacy and the stage's current
            // status, 4.
            Assert.Equal(new object[] { projeto, true, 4L }, new object[] { edicao.ProjetoId, edicao.PrivacidadePublica, edicao.Etapas.First(e => e.Etapa.Id == etapa).StatusEtapa.Id });
            // Moving an ordinary public post to a stage succeeds and also turns it into a timeline
            // post, as asserted next.
            var r = P("SalvarEtapaPost", "POST").SalvarEtapaPost(new EtapaPostModel { PostagemId = comum, ProjetoId = projeto, EtapaId = outra });
            Assert.Equal(true, Contexto.Valor(r, "success"));
            // Home is called twice; each call builds a fresh controller and reads the stored post
            // again.
            Assert.Equal(new object[] { outra, true }, new object[] { Posts(T("Home").Home(null, projetoId: projeto)).First().EtapaId, Posts(T("Home").Home(null, projetoId: projeto)).First().LinhaTempo });

            var privada = Postar(projeto, "Privada", 3);
            // A post with department privacy cannot be moved to a stage.
            r = P("SalvarEtapaPost", "POST").SalvarEtapaPost(new EtapaPostModel { PostagemId = privada, ProjetoId = projeto, EtapaId = outra });
            Assert.Equal(new[] { Post.EtapaSomentePostagemPublica }, (IEnumerable<string>)Contexto.Valor(r, "error"));
            // Without EtapaId the move is refused with the stage-required message.
            r = P("SalvarEtapaPost", "POST").SalvarEtapaPost(new EtapaPostModel { PostagemId = comum, ProjetoId = projeto });
            Assert.Equal(new[] { "O campo Etapa deve ser selecionado." }, (IEnumerable<string>)Contexto.Valor(r, "error"));
        }

        // J33: projetos disponíveis pelos filtros, associar e desassociar (o principal fica),
        // posição, marco e a procura de usuários.
        [Fact]
        public void PostagemProjetosPosicaoMarcoEUsuarios()
        {
            var nome = Contexto.Unico("Post");
            var projeto = NovoProjeto(nome);
            var campinas = CriarProjeto(nome + " Campinas", Status(Contexto.Unico("Status")), 5);
            var curitiba = CriarProjeto(nome + " Curitiba", Status(Contexto.Unico("Status")), 4);
            var id = Postar(projeto, "Projetos");

            // Filtering available projects by name leaves out the post's own main project, which
            // also matches the name, and returns the other two.
            var disponiveis = Contexto.Modelo<IEnumerable<ProjetoDto>>(P("ListarProjetosDisponiveis").ListarProjetosDisponiveis(0, 0, 1, id, null, nome: nome));
            Assert.Equal(new[] { campinas, curitiba }, disponiveis.Select(p => p.Id));
            // With the state filter added and campinas already marked as associated, only curitiba
            // remains.
            disponiveis = Contexto.Modelo<IEnumerable<ProjetoDto>>(P("ListarProjetosDisponiveis").ListarProjetosDisponiveis(0, 0, 1, id, null, new[] { "SP", "PR" }, nome: nome, associados: new[] { campinas.ToString() }));
            Assert.Equal(curitiba, disponiveis.Single().Id);

            // With neither list given, the error is a single string rather than a list.
            Assert.Equal(Post.NenhumProjetoSelecionado, Contexto.Valor(P("AssociarProjetosPost", "POST").AssociarProjetosPost(id, null, null), "error"));
            // The second argument adds associations and the third removes them.
            Assert.Equal(true, Contexto.Valor(P("AssociarProjetosPost", "POST").AssociarProjetosPost(id, new[] { campinas.ToString(), curitiba.ToString() }, null), "success"));
            Assert.Equal(true, Contexto.Valor(P("AssociarProjetosPost", "POST").AssociarProjetosPost(id, null, new[] { curitiba.ToString() }), "success"));
            // Asking to remove the post's main project is refused.
            var r = P("AssociarProjetosPost", "POST").AssociarProjetosPost(id, null, new[] { projeto.ToString() });
            Assert.Equal(new[] { Post.ProjetoPrincipalNaoPodeSerDesassociado }, (IEnumerable<string>)Contexto.Valor(r, "error"));
            var associacao = Contexto.Modelo<PostagemModel>(P("CarregarProjetosAssociados").CarregarProjetosAssociados(id, false, true));
            // After curitiba is removed, the main project and campinas remain, in that order.
            Assert.Equal(new[] { projeto, campinas }, associacao.Associados.Select(p => p.Id));
            Assert.Equal(new object[] { projeto, true }, new object[] { associacao.ProjetoId, associacao.Associados.All(p => p.PodeDesassociar) });

            var cultura = System.Threading.Thread.CurrentThread.CurrentCulture;
            // Under pt-BR the decimal separator is a comma; the call below still accepts
            // dot-separated coordinates and reports success.
            System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("pt-BR");
            try
            {
                Assert.Equal(true, Contexto.Valor(P("AtualizarPosicao", "POST").AtualizarPosicao("-23.550520", "-46.633308", id), "success"));
            }
            finally
            {
                // The original culture is restored even if the assertion fails, so other tests
                // keep the culture they expect.
                System.Threading.Thread.CurrentThread.CurrentCulture = cultura;
            }
            // Marking the post as a milestone sets LinhaTempo, checked below.
            P("AtualizarMarco", "POST").AtualizarMarco(true, id);
            var post = Posts(T("Home").Home(null, projetoId: projeto)).Single();
            // The values are compared as decimals, so the trailing zero of "-23.550520" does not
            // matter: it equals -23.55052m.
            Assert.Equal(new object[] { -23.55052m, -46.633308m, true }, new object[] { decimal.Parse(post.Latitude), decimal.Parse(post.Longitude), post.LinhaTempo });

            var usuario = ProjetoAcompanhamentoTests.NovoUsuario(Contexto.Unico("fulano").Replace(" ", ""), 4, 1);
            // The JSON data is a sequence of anonymous objects, which render as "{ key = value,
            // ... }", so joining them gives text in which each user's id can be searched.
            var lista = string.Join(";", (IEnumerable<object>)((JsonResult)P("ListarUsuariosEspecificos").ListarUsuariosEspecificos("fulano")).Data);
            Assert.Contains("key = " + usuario + ",", lista);
            // User 1 is not in the results for this search term.
            Assert.DoesNotContain("key = 1,", lista);
        }

        // J34: feed em páginas de 4, curtir e descurtir, curtidores, detalhe, anexos e exclusão.
        [Fact]
        public void TimelineListaCurteDetalhaAnexosEExclui()
        {
            var projeto = NovoProjeto(Contexto.Unico("Post"));
            // Five posts are made in order; ids[0] is the oldest.
            var ids = Enumerable.Range(1, 5).Select(i => Postar(projeto, "Post " + i)).ToList();
            var primeira = Posts(T("Home").Home(null, projetoId: projeto));
            // The first page holds four posts, newest first, so Post 1 is left out.
            Assert.Equal(new[] { "Post 5", "Post 4", "Post 3", "Post 2" }, primeira.Select(p => p.Postagem));
            // Loading more after Post 2 returns only the older Post 1; the id is passed as an int.
            Assert.Equal(ids[0], Posts(T("CarregarMaisPosts").CarregarMaisPosts((int)ids[1], projeto)).Single().Id);
            // Scrolling past the oldest post returns null instead of a view.
            Assert.Null(T("Home").Home(ids[0], projetoId: projeto, scroll: true));
            // The text filter ignores case: "post 2" finds "Post 2".
            Assert.Equal("Post 2", Posts(T("Home").Home(null, "post 2", projeto)).Single().Postagem);

            // false adds a like, giving one like and Curtiu true; the call with true further down
            // removes it.
            var r = T("AvaliarPostagem", "POST").AvaliarPostagem(ids[4], false);
            Assert.Equal(new object[] { true, 1, true }, new[] { Contexto.Valor(r, "Sucesso"), Contexto.Valor(r, "QtdCurtirs"), Contexto.Valor(r, "Curtiu") });
            // The only liker is the user shown as "Administrador".
            Assert.Equal("Administrador", Contexto.Modelo<IEnumerable<UsuarioDto>>(T("ListarCurtidores").ListarCurtidores(ids[4])).Single().Nome);
            var detalhe = Contexto.Modelo<PostagemModel>(T("CarregarDetalhePost").CarregarDetalhePost(ids[4], false));
            Assert.Equal(new object[] { true, 1, true, true }, new object[] { detalhe.Curtiu, detalhe.QuantidadeCurtir, detalhe.PodeExcluir, detalhe.PodeAlterar });
            r = T("AvaliarPostagem", "POST").AvaliarPostagem(ids[4], true);
            Assert.Equal(new object[] { 0, false }, new[] { Contexto.Valor(r, "QtdCurtirs"), Contexto.Valor(r, "Curtiu") });

            // Two attachments are inserted directly, in reverse name order; the listing below
            // returns them sorted by name.
            Contexto.Sql(string.Format("insert into arquivo (postagem_id, nome_original) values ({0}, 'b.pdf'), ({0}, 'a.pdf')", ids[4]));
            var anexos = Contexto.Modelo<PostagemDto>(T("CarregarAnexosPost").CarregarAnexosPost(ids[4], true));
            // The detail reports the attachment count as a long and marks itself as detailed.
            Assert.Equal(new object[] { 2L, true }, new object[] { anexos.Anexos, anexos.Detalhado });
            var lista = Contexto.Modelo<IEnumerable<ArquivoDto>>(T("ListarAnexosPostagem").ListarAnexosPostagem(0, 0, 1, ids[4]));
            Assert.Equal(new[] { "a.pdf", "b.pdf" }, lista.Select(a => a.NomeOriginal));

            Assert.Equal(true, Contexto.Valor(T("ExcluirPostagem", "POST").ExcluirPostagem(ids[4]), "Sucesso"));
            // After deletion, the four remaining posts fill the first page.
            Assert.Equal(4, Posts(T("Home").Home(null, projetoId: projeto)).Count);
            // Deleting again, or liking the deleted post, returns the not-found message, under
            // "Messages" and "Erro" respectively.
            Assert.Equal(new[] { Post.PostagemNaoEncontrada }, (IEnumerable<string>)Contexto.Valor(T("ExcluirPostagem", "POST").ExcluirPostagem(ids[4]), "Messages"));
            Assert.Equal(new[] { Post.PostagemNaoEncontrada }, (IEnumerable<string>)Contexto.Valor(T("AvaliarPostagem", "POST").AvaliarPostagem(ids[4], false), "Erro"));

            // Os anexos de uma postagem que o usuário não vê (de outro autor, para outro departamento) não são listados.
            var outro = ProjetoAcompanhamentoTests.NovoUsuario(Contexto.Unico("autor").Replace(" ", ""), 4, null);
            // Post 4 gets an attachment and is then handed to another author, with department
            // privacy 3 for department 2.
            Contexto.Sql(string.Format("insert into arquivo (postagem_id, nome_original) values ({0}, 'c.pdf'); update postagem set usuario_id = {1}, privacidade_id = 3, departamento_privacidade_id = 2 where id = {0}", ids[3], outro));
            // Even with the attachment present, the listing for that post comes back empty.
            Assert.Empty(Contexto.Modelo<IEnumerable<ArquivoDto>>(T("ListarAnexosPostagem").ListarAnexosPostagem(0, 0, 1, ids[3])));
        }

        // J34: sem ser administrador, só o autor, um superior dele e o responsável pelo projeto
        // excluem; a postagem de protocolo, só o autor e no dia.
        [Fact]
        public void ExclusaoSegueARegraDaPostagem()
        {
            // The rule is checked directly on a Postagem instance, without the database; the cases
            // change a few arguments at a time, with ordinary posts dated yesterday.
            var regra = new Postagem();
            var ontem = System.DateTime.Now.AddDays(-1);
            Assert.True(regra.PodeExcluir(false, false, 7, 0, 7, null, ontem));
            Assert.True(regra.PodeExcluir(true, false, 7, 0, 8, null, ontem));
            Assert.True(regra.PodeExcluir(false, false, 7, 7, 8, null, ontem));
            Assert.False(regra.PodeExcluir(false, false, 7, 9, 8, null, ontem));
            Assert.False(regra.PodeExcluir(true, false, 7, 7, 8, TipoPostagem.Protocolo, System.DateTime.Now));
            // These two protocol cases differ only in the date: dated yesterday the post is
            // refused, dated today it is accepted.
            Assert.False(regra.PodeExcluir(false, false, 7, 0, 7, TipoPostagem.Protocolo, ontem));
            Assert.True(regra.PodeExcluir(false, false, 7, 0, 7, TipoPostagem.Protocolo, System.DateTime.Now));

            var projeto = NovoProjeto(Contexto.Unico("Post"));
            var autor = ProjetoAcompanhamentoTests.NovoUsuario(Contexto.Unico("autor").Replace(" ", ""), 4, null);
            var id = Postar(projeto, "De outro");
            // The post and its project are both handed to the new user, so user 1 is neither
            // author nor responsible for them.
            Contexto.Sql(string.Format("update postagem set usuario_id = {0} where id = {1}; update projeto set usuario_responsavel_id = {0} where id = {2}", autor, id, projeto));
            Contexto.Sql("update usuario set administrador = false where id = 1");
            try
            {
                var r = T("ExcluirPostagem", "POST").ExcluirPostagem(id);
                // With user 1 also not an administrator, deletion is refused with the
                // no-permission message.
                Assert.Equal(new[] { Post.SemPermissaoExcluir }, (IEnumerable<string>)Contexto.Valor(r, "Messages"));
            }
            finally
            {
                // The administrator flag is restored even if the assertion fails, so later tests
                // keep their administrator.
                Contexto.Sql("update usuario set administrador = true where id = 1");
            }
        }

        // J35: a busca acha postagens, projetos e contatos; a lista de postagens vem em páginas.
        [Fact]
        public void BuscaGeralAchaPostagensProjetosEContatos()
        {
            var termo = Contexto.Unico("Busca").Replace(" ", "");
            var projeto = NovoProjeto(termo + " projeto");
            // Eleven posts make the results span two pages of ten.
            var ids = Enumerable.Range(1, 11).Select(i => Postar(projeto, termo + " post " + i)).ToList();
            Contexto.Sql("insert into contato (nome) values ('Contato " + termo + "')");

            var resultado = Contexto.Modelo<ResultadoBuscaDto>(Contexto.Criar<ResultadoBuscaController>("Buscar").Buscar(termo.ToUpper()));
            // The upper-case term still finds all eleven posts, the project and the contact.
            Assert.Equal(new object[] { 11, projeto, "Contato " + termo }, new object[] { resultado.QuantidadePostagens, resultado.Projetos.Single().Id, resultado.Contatos.Single().Nome });

            var pagina1 = (PartialViewResult)Contexto.Criar<ResultadoBuscaController>("ListarPosts").ListarPosts(resultado.IdsPostagens);
            Assert.Equal("~/Views/ResultadoBusca/ResultadoPosts.cshtml", pagina1.ViewName);
            // The first page uses the ResultadoPosts view and holds ten posts.
            Assert.Equal(10, ((IEnumerable<PostagemModel>)pagina1.Model).Count());
            var pagina2 = (PartialViewResult)Contexto.Criar<ResultadoBuscaController>("ListarPosts").ListarPosts(resultado.IdsPostagens, 2);
            Assert.Equal("~/Views/ResultadoBusca/Posts.cshtml", pagina2.ViewName);
            // The second page uses the Posts view and holds only the oldest post, so results run
            // newest first.
            Assert.Equal(ids[0], ((IEnumerable<PostagemModel>)pagina2.Model).Single().Id);
        }
    }
}
