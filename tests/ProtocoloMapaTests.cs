/*
 * Exercises the protocol, map and location screens from end to end: each test creates data through
 * controller actions built by Contexto.Criar with an action name and HTTP method, then reads it
 * back through other actions, WCF service clients or direct SQL through Contexto.Escalar and
 * Contexto.Sql. NovoProtocolo, Importar and Contatos wrap the inclusion steps, so a test can
 * create a project and then attach protocols, a KML polygon, contacts and posts before asserting
 * on listings, details and permissions. Names come from Contexto.Unico, and later SQL lookups by
 * name rely on them being distinct.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.ServiceModel;
using System.Text;
using System.Threading;
using System.Web.Mvc;
using Lansazo.AlphaBook.Controllers;
using Lansazo.AlphaBook.Dominio;
using Lansazo.AlphaBook.Dominio.DTO;
using Lansazo.AlphaBook.Dominio.DTO.Localizacao;
using Lansazo.AlphaBook.Dominio.DTO.Projeto;
using Lansazo.AlphaBook.Dominio.Mensagens;
using Lansazo.AlphaBook.Models.Admin.Cidade;
using Lansazo.AlphaBook.Models.Home;
using Lansazo.AlphaBook.Servicos.Contratos;
using Lansazo.AlphaBook.Tests.Apoio;
using Resource.Services;
using Resource.Services.FaultContracts;
using Xunit;
using static Lansazo.AlphaBook.Tests.ProjetoTests;

namespace Lansazo.AlphaBook.Tests
{
    /// <summary>
    /// Protocolos, mapa com KML e as consultas de localização do mapa (J44-J46).
    /// </summary>
    public class ProtocoloMapaTests : Teste
    {
        /// <summary>
        /// The method defaults to GET, so actions that save data must be created with "POST".
        /// </summary>
        private static ProtocolosController Pr(string acao, string metodo = "GET")
        {
            return Contexto.Criar<ProtocolosController>(acao, metodo);
        }

        private static MapaController M(string acao, string metodo = "GET")
        {
            return Contexto.Criar<MapaController>(acao, metodo);
        }

        /// <summary>
        /// Unlike Pr and M, there is no method argument, so every location action is built with the
        /// default method.
        /// </summary>
        private static LocalizacaoController L(string acao)
        {
            return Contexto.Criar<LocalizacaoController>(acao);
        }

        /// <summary>
        /// Saves a new protocol status through the admin screen, then reads its id back by name.
        /// The name has to be unique, because the select matches on the name alone.
        /// </summary>
        private static long StatusProtocolo(string nome)
        {
            Contexto.Criar<AdminController>("SalvarStatusProtocolo", "POST").SalvarStatusProtocolo(new StatusProtocoloDto { Nome = nome });
            return Contexto.Escalar(string.Format("select id from status_protocolo where nome = '{0}'", nome));
        }

        // Inclui pela tela um protocolo do projeto (postagem pública ou dirigida aos usuários).
        internal static long NovoProtocolo(long projeto, string numero, long? pai = null, int[] usuarios = null)
        {
            // With no user list the protocol is public (privacy 1). Otherwise privacy 5 is sent
            // together with the user ids. Each call creates a fresh "Aberto" status through
            // Contexto.Unico, so no two protocols share a status id, and the status filter in the
            // first test depends on that.
            var r = Pr("Incluir", "POST").Incluir(new ProtocoloModel
            {
                ProjetoId = projeto, NumeroProtocolo = numero, DataAbertura = DateTime.Today, Orgao = "Prefeitura", ProtocoloPaiId = pai,
                StatusProtocoloId = StatusProtocolo(Contexto.Unico("Aberto")), Titulo = "Aprovação " + numero, TextoPostagem = "Protocolado",
                PrivacidadeId = usuarios == null ? 1 : 5, UsuariosEspecificosIds = usuarios, DepartamentoId = 1
            });
            // The action answers with a result carrying Success and Data, and Data holds the id of
            // the new protocol.
            Assert.Equal(true, Contexto.Valor(r, "Success"));
            return (long)Contexto.Valor(r, "Data");
        }

        private static List<ProtocoloDto> Protocolos(long projeto, params string[] status)
        {
            // The listing returns only top-level protocols, with each child nested under Filhos,
            // so a parent with one child yields a single entry.
            return Contexto.Modelo<IEnumerable<ProtocoloDto>>(Pr("ListarProtocolosProjeto").ListarProtocolosProjeto(0, 0, 1, projeto, status)).ToList();
        }

        // J44: inclui (com pai e com um campo faltando), lista com os filhos e o filtro de status,
        // edita, abre o formulário completo e exclui.
        [Fact]
        public void ProtocoloIncluiListaEditaEExclui()
        {
            var nome = Contexto.Unico("Protocolo");
            var projeto = CriarProjeto(nome, Status(nome));
            var pai = NovoProtocolo(projeto, nome + " 1");
            // The include form for the project offers the existing protocols as candidate parents,
            // so after one insert it offers only the parent.
            Assert.Equal(new[] { pai }, Contexto.Modelo<ProtocoloModel>(Pr("Incluir").Incluir(projeto)).Protocolos.Select(p => p.Id));
            var filho = NovoProtocolo(projeto, nome + " 2", pai);
            // This model lacks the number, the opening date, the organ and the status, so four
            // validation messages come back in that fixed order.
            var erro = Pr("Incluir", "POST").Incluir(new ProtocoloModel { ProjetoId = projeto, TextoPostagem = "Sem dados", PrivacidadeId = 1 });
            Assert.Equal(new[] { "O campo Número do protocolo deve ser preenchido.", "A Data de abertura deve ser preenchida.", "O campo Órgão deve ser preenchido.", "O campo Status deve ser selecionado." },
                         (IEnumerable<string>)Contexto.Valor(erro, "Messages"));

            // Single holds because the child appears only inside the parent's Filhos, not as a
            // top-level entry.
            var lista = Protocolos(projeto).Single();
            Assert.Equal(new object[] { pai, "Aprovação " + nome + " 1", true, filho, true }, new object[] { lista.Id, lista.Assunto, lista.PodeExcluir, lista.Filhos.Single().Id, lista.Filhos.Single().PodeExcluir });
            // Filtering by the child's status removes the parent, whose status differs, and the
            // child is not listed at top level, so nothing is left.
            Assert.Empty(Protocolos(projeto, lista.Filhos.Single().StatusProtocoloId.ToString()));
            Assert.Contains(Contexto.Modelo<ProtocoloModel>(Pr("Index").Index(projeto)).ListaStatus, s => s.Value == lista.StatusProtocoloId.ToString());

            // Editing the child shows its parent, its one post with the text "Protocolado", and
            // the parent as the only parent option, since the child itself is left out.
            var edicao = Contexto.Modelo<ProtocoloModel>(Pr("Editar").Editar(filho, projeto));
            Assert.Equal(new object[] { pai, "Protocolado", pai, true }, new object[] { edicao.ProtocoloPaiId, edicao.Posts.Single().Postagem, edicao.Protocolos.Single().Id, edicao.PermitidoAlteracao });
            edicao.Orgao = "Cartório";
            // Clearing the parent turns the child into a top-level protocol, so the next listing
            // has two entries, the parent's organ first.
            edicao.ProtocoloPaiId = null;
            Assert.Equal(true, Contexto.Valor(Pr("Editar", "POST").Editar(edicao), "Success"));
            Assert.Equal(new[] { "Prefeitura", "Cartório" }, Protocolos(projeto).Select(p => p.Orgao));

            // The project id goes in as a string. The protocol form opens on the parent with the
            // default taxonomy "Protocolos" and hides the confidentiality option.
            var completo = Contexto.Modelo<ProtocoloModel>(Pr("CriarProtocolo").CriarProtocolo(projeto.ToString(), pai));
            Assert.Equal(new object[] { pai, pai, "Protocolos", false }, new object[] { completo.Id, completo.Postagem.ProtocoloId, completo.NomeTaxonomiaPadrao, completo.Postagem.ExibirConfidencialidade });

            // A permissão de excluir qualquer postagem de protocolo vale para o de outro autor, em projeto de outro responsável.
            var outro = ProjetoAcompanhamentoTests.NovoUsuario(Contexto.Unico("autor").Replace(" ", ""), 4, null);
            // Hands the parent's posts and the project to another user, so the current user is
            // neither author nor responsible, and PodeExcluir can only come from the permission to
            // delete any post.
            Contexto.Sql(string.Format("update postagem set usuario_id = {0} where protocolo_id = {1}; update projeto set usuario_responsavel_id = {0} where id = {2}", outro, pai, projeto));
            Assert.True(Protocolos(projeto).Single(p => p.Id == pai).PodeExcluir);

            Assert.Equal(true, Contexto.Valor(Pr("ExcluirProtocolo", "POST").ExcluirProtocolo(pai), "Success"));
            // The child survives the parent's deletion because its link to the parent was removed
            // during the edit above.
            Assert.Equal(new[] { filho }, Protocolos(projeto).Select(p => p.Id));
        }

        // J44: um protocolo dirigido a outros usuários não aparece para quem não o vê, e só o
        // excluem o administrador, o responsável pelo projeto, o autor e um superior dele.
        [Fact]
        public void ProtocoloVistoEExcluidoSoPorQuemPode()
        {
            var nome = Contexto.Unico("Protocolo");
            var projeto = CriarProjeto(nome, Status(nome));
            // The protocol is directed only to user 1, so the new user created next has no view of
            // it.
            var id = NovoProtocolo(projeto, nome, usuarios: new[] { 1 });
            var outro = ProjetoAcompanhamentoTests.NovoUsuario(Contexto.Unico("outro").Replace(" ", ""), 4, null);

            using (var client = new Client<IServicoProtocolo>())
            {
                // The same service listing is run as the new user and then as user 1 (the fourth
                // argument), and only user 1 sees the protocol.
                Assert.Empty(client.Proxy.ListarProtocolosProjeto(0, 0, 1, outro, 1, projeto, null, null, null, 20));
                Assert.Single(client.Proxy.ListarProtocolosProjeto(0, 0, 1, 1, 1, projeto, null, null, null, 20));
                // The service refuses the deletion with a DomainFaultContract fault, whose only
                // message is the post's no-permission text.
                var falha = Assert.Throws<FaultException<DomainFaultContract>>(() => client.Proxy.ExcluirProtocolo(new Protocolo { Id = id, Usuario = new Usuario { Id = outro } }));
                Assert.Equal(new[] { Post.SemPermissaoExcluir }, falha.Detail.Messages);
            }
        }

        /// <summary>
        /// A single polygon whose ring has four points in longitude,latitude,altitude order, the
        /// last repeating the first to close the ring.
        /// </summary>
        private const string Kml =
            @"<?xml version=""1.0"" encoding=""UTF-8""?><kml xmlns=""http://www.opengis.net/kml/2.2""><Document><Placemark><Polygon><outerBoundaryIs>
              <LinearRing><coordinates>-46.1,-23.1,0 -46.2,-23.1,0 -46.25,-23.2,0 -46.1,-23.1,0</coordinates></LinearRing></outerBoundaryIs></Polygon></Placemark></Document></kml>";

        /// <summary>
        /// Wraps the bytes and file name as an uploaded file and posts them to the project's KML
        /// import.
        /// </summary>
        private static ActionResult Importar(long projeto, string nome, byte[] conteudo)
        {
            return M("ImportarKml", "POST").ImportarKml(new ArquivoPostado(nome, conteudo), projeto);
        }

        /// <summary>
        /// Formats each point as "order:latitude,longitude" with the invariant culture, so the
        /// string compares the same whatever the thread culture is.
        /// </summary>
        private static string Coordenadas(long projeto)
        {
            using (var client = new Client<IServicoProjeto>())
                return string.Join(" ", client.Proxy.ObterCoordenadasTerreno(projeto).Select(c => c.Ordem + ":" + c.Latitude.ToString(CultureInfo.InvariantCulture) + "," + c.Longitude.ToString(CultureInfo.InvariantCulture)));
        }

        // J45: a página do mapa do projeto; o KML importado dá o polígono, que exportado e
        // importado em outro projeto dá as mesmas coordenadas; um arquivo que não é KML é recusado.
        [Fact]
        public void MapaImportaEExportaKml()
        {
            var nome = Contexto.Unico("Mapa");
            var projeto = CriarProjeto(nome, Status(nome));
            var outro = CriarProjeto(nome + " B", Status(nome + " B"));
            Assert.Equal(true, Contexto.Valor(Importar(projeto, "terreno.kml", Encoding.UTF8.GetBytes(Kml)), "Success"));
            // The four KML points become three ordered points with latitude first. The closing
            // point that repeats the first is not stored.
            Assert.Equal("1:-23.100000,-46.100000 2:-23.100000,-46.200000 3:-23.200000,-46.250000", Coordenadas(projeto));

            var mapa = Contexto.Modelo<MapaModel>(M("Index").Index(projeto, null, true));
            // The map page in edit mode reports the project's name, its "city - state" text, that
            // it has a location, and that the current user may edit it.
            Assert.Equal(new object[] { nome, "São Paulo - SP", true, true, true }, new object[] { mapa.NomeProjeto, mapa.CidadeEstadoProjeto, mapa.PossuiLocalizacao, mapa.DonoSuperiorOuAdministrador, mapa.Edicao });

            // The export is a file stream whose name ends with "_" plus the project name. Copying
            // it to memory lets the same bytes be posted as an import into the other project,
            // checking the round trip.
            var arquivo = (FileStreamResult)M("ExportarKml").ExportarKml(projeto);
            Assert.EndsWith("_" + nome + ".kml", arquivo.FileDownloadName);
            var memoria = new MemoryStream();
            arquivo.FileStream.CopyTo(memoria);
            Assert.Equal(true, Contexto.Valor(Importar(outro, arquivo.FileDownloadName, memoria.ToArray()), "Success"));
            Assert.Equal(Coordenadas(projeto), Coordenadas(outro));

            // O polígono com atributo, ou com o prefixo do namespace, também é lido.
            Assert.Equal(true, Contexto.Valor(Importar(outro, "id.kml", Encoding.UTF8.GetBytes(Kml.Replace("<Polygon>", "<Polygon id=\"p1\">"))), "Success"));
            // Moves every element into the kml prefix. First every "<" becomes "<kml:", then
            // "<kml:/" is turned back into "</kml:" for closing tags, and "<kml:?" is restored to
            // "<?" for the XML declaration.
            var prefixado = Kml.Replace("xmlns=", "xmlns:kml=").Replace("<", "<kml:").Replace("<kml:/", "</kml:").Replace("<kml:?", "<?");
            Assert.Equal(true, Contexto.Valor(Importar(outro, "prefixo.kml", Encoding.UTF8.GetBytes(prefixado)), "Success"));
            Assert.Equal(Coordenadas(projeto), Coordenadas(outro));

            var r = Importar(outro, "notas.txt", Encoding.UTF8.GetBytes("não é KML"));
            // A non-KML file is refused with Success false and the single message "Arquivo
            // inválido".
            Assert.Equal(new object[] { false, "Arquivo inválido" }, new[] { Contexto.Valor(r, "Success"), Contexto.Valor(r, "Messages") });
        }

        // J46: cidades (por UF, alvo, com inteligência de mercado), contatos e postagens numa área
        // e numa posição, e projetos com o polígono e a cor do status.
        [Fact]
        public void MapaConsultaCidadesContatosPostagensEProjetos()
        {
            // The thread culture is switched to pt-BR for the location actions and restored in
            // finally, so a failed assertion does not leave the changed culture on the thread.
            var cultura = Thread.CurrentThread.CurrentCulture;
            Thread.CurrentThread.CurrentCulture = new CultureInfo("pt-BR");
            try
            {
                var nome = Contexto.Unico("Local");
                // The city sits at -9.5,-68.5, inside the box from -9,-68 to -10,-69 that the
                // later area queries use.
                Contexto.Criar<AdminController>("SalvarCidade", "POST").SalvarCidade(new CidadeModel { Nome = nome, SiglaEstado = "AC", Latitude = -9.5m, Longitude = -68.5m });
                var cidade = Contexto.Escalar(string.Format("select id from cidade where nome = '{0}'", nome));
                // Builds a one-row market intelligence spreadsheet for the new city, validates it,
                // and commits it by the temporary file name from the summary. The later assertions
                // expect this row as the target flag and the population of 1000.
                var sumario = InteligenciaMercadoTests.Sumario(InteligenciaMercadoTests.Validar(InteligenciaMercadoTests.Planilha(InteligenciaMercadoTests.Titulos, new object[] { "AC", nome, "", "Sim", 1000 })));
                Assert.True(InteligenciaMercadoTests.Sucesso(InteligenciaMercadoTests.C("EfetivarImportacao").EfetivarImportacao(sumario.NomeArquivoTmp)));

                Assert.Contains(nome, ContatoTests.Itens(L("ListarCidades").ListarCidades(new[] { "AC" }, true), "Text"));
                Assert.DoesNotContain(nome, ContatoTests.Itens(L("ListarCidades").ListarCidades(new[] { "SP" }, false), "Text"));
                Assert.Equal(true, Contexto.Valor(L("ObterCidade").ObterCidade((int)cidade), "cidadeAlvo"));
                // The four numbers form the box around the city's position, so the city's id is
                // among the market intelligence cities returned.
                Assert.Contains((object)(int)cidade, ContatoTests.Itens(L("ObterCidadesInteligenciaMercado").ObterCidadesInteligenciaMercado(-9, -68, -10, -69), "id"));
                Assert.Equal(1000m, Contexto.Modelo<CidadeDto>(L("DetalheCidadeInteligenciaMercado").DetalheCidadeInteligenciaMercado(cidade)).nuPopulacao);

                var projeto = CriarProjeto(nome, Status(nome));
                var categoria = ContatoTests.Categoria(nome);
                // Both contacts are saved at the same point, -9.6,-68.6. Only contact A belongs to
                // the project and to the first category.
                var contato = Contatos(nome + " A", categoria, projeto);
                Contatos(nome + " B", ContatoTests.Categoria(nome + " B"), null);
                // Sets contact A as the project's master contact, which later shows up as
                // NomeOfertante in the project detail.
                Projeto("SalvarContatoMaster", "POST").SalvarContatoMaster(contato, projeto);
                Assert.Equal(new object[] { nome + " A" }, ContatoTests.Itens(L("ObterContatos").ObterContatos(categoria, -9, -68, -10, -69, null), "nome"));
                // ObterContato gives the id of the contact's position. The detail for that
                // position lists both contacts saved there, and passing the project narrows it to
                // A.
                var posicao = (string)Contexto.Valor(L("ObterContato").ObterContato(contato), "id");
                Assert.Equal(new[] { nome + " A", nome + " B" }, Contexto.Modelo<IEnumerable<ContatoDto>>(L("DetalheContato").DetalheContato(posicao, null, null)).Select(c => c.Nome));
                Assert.Equal(new[] { nome + " A" }, Contexto.Modelo<IEnumerable<ContatoDto>>(L("DetalheContato").DetalheContato(posicao, null, projeto)).Select(c => c.Nome));

                // The post is placed at -9.7,-68.7, inside the same box, and its id comes back as
                // idPostagem.
                var post = (long)Contexto.Valor(Contexto.Criar<PostagemController>("Postar", "POST").Postar(new PostagemModel { ProjetoId = projeto, Titulo = nome, Postagem = "No mapa", PrivacidadeId = 1, Latitude = "-9.7", Longitude = "-68.7" }), "idPostagem");
                var agora = DateTime.Now;
                // The time window runs from one hour before now to one hour after, written as
                // dd/MM/yyyy HH:mm text, so the new post falls within it.
                var postagens = L("ObterPostagens").ObterPostagens(agora.AddHours(-1).ToString("dd/MM/yyyy HH:mm"), agora.AddHours(1).ToString("dd/MM/yyyy HH:mm"), -9, -68, -10, -69, projeto);
                Assert.Equal(new object[] { post, true }, new[] { ContatoTests.Itens(postagens, "postagemId").Single(), ContatoTests.Itens(postagens, "permitirExcluir").Single() });
                posicao = (string)Contexto.Valor(L("ObterPostagem").ObterPostagem(post), "id");
                Assert.Equal(nome, Contexto.Modelo<IEnumerable<PostagemDto>>(L("DetalhePosts").DetalhePosts(posicao, null, null)).Single().TituloPostagem);
                // A position where nothing was posted gives a null result instead of an empty
                // list.
                Assert.Null(L("DetalhePosts").DetalhePosts("-9.1|-68.1", null, null));

                // Importing the polygon puts the project on the map listing. Passing the project
                // as the second argument leaves it out.
                Importar(projeto, "terreno.kml", Encoding.UTF8.GetBytes(Kml));
                Assert.Contains((object)projeto, ContatoTests.Itens(L("ObterProjetos").ObterProjetos(null, null), "id"));
                Assert.DoesNotContain((object)projeto, ContatoTests.Itens(L("ObterProjetos").ObterProjetos(null, projeto), "id"));
                Assert.Equal("#ff0000", Contexto.Valor(L("ObterDadosProjeto").ObterDadosProjeto(projeto), "cor"));
                var detalhe = Contexto.Modelo<ProjetoDto>(L("DetalheProjeto").DetalheProjeto(projeto));
                // The detail reports state SP, that the project has a location because of the
                // polygon, and the master contact as offerer, even though its contacts sit in
                // another state.
                Assert.Equal(new object[] { "SP", true, nome + " A" }, new object[] { detalhe.Estado, detalhe.Localizacao, detalhe.NomeOfertante });
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = cultura;
            }
        }

        // Salva pela tela um contato na posição -9.6, -68.6, do projeto quando dado.
        private static long Contatos(string nome, int categoria, long? projeto)
        {
            // The point is fixed, so every contact from this helper shares a position. A
            // ProjetoDto is sent only when a project id is given.
            var r = Contexto.Criar<ContatosController>("SalvarContato", "POST").SalvarContato(new ContatoModel
            {
                NomeContato = nome, IdTipoContato = categoria, Latitude = -9.6m, Longitude = -68.6m, Projeto = projeto == null ? null : new ProjetoDto { Id = projeto.Value }
            });
            return (long)Contexto.Valor(r, "Id");
        }
    }
}
