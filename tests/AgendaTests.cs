/*
 * Tests the agenda and notification controllers end to end. Appointments are saved through a SOAP
 * service that this test class hosts itself, then read back through the controllers and checked
 * with raw SQL against the compromisso, notificacao and email_enviado tables. Small helpers wrap
 * controller creation, form-style saving with date and time as separate strings, opening, editing
 * and listing, and the tests combine them. Every name gets a unique suffix from Contexto.Unico,
 * and reminders and e-mails are counted by appointment id or by that name, so tests sharing the
 * database do not see each other's rows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.Web.Mvc;
using Lansazo.AlphaBook.Controllers;
using Lansazo.AlphaBook.Dominio;
using Lansazo.AlphaBook.Dominio.DTO;
using Lansazo.AlphaBook.Dominio.Mensagens;
using Lansazo.AlphaBook.Models.Home;
using Lansazo.AlphaBook.Servicos;
using Lansazo.AlphaBook.Servicos.Contratos;
using Lansazo.AlphaBook.Tests.Apoio;
using Resource.Services;
using Xunit;

namespace Lansazo.AlphaBook.Tests
{
    /// <summary>
    /// Agenda (J30) e notificações (J31). O compromisso é gravado por SOAP: os testes servem a
    /// agenda no endereço do cliente SOAP da configuração.
    /// </summary>
    public class AgendaTests : Teste
    {
        /// <summary>
        /// Static so the host is opened only once per test run: xUnit creates a new instance for
        /// every test, and a second host could not listen on the same address.
        /// </summary>
        private static ServiceHost _agenda;

        /// <summary>
        /// Runs before every test. The null check lets only the first one start the host, which is
        /// not closed here and stays up for the rest of the process.
        /// </summary>
        public AgendaTests()
        {
            if (_agenda != null)
                return;

            // The address comes from the client endpoint in the configuration, so the hosted
            // service listens exactly where the controllers' SOAP client will call. The base Teste
            // constructor has already restored the test configuration, so that endpoint is present
            // when this reads it.
            var endereco = new ServicoAgendaTeste.ServicoAgendaClient("BasicHttpBinding_IServicoAgenda").Endpoint.Address.Uri;
            var agenda = new ServiceHost(typeof(ServicoAgenda));
            agenda.AddServiceEndpoint(typeof(IServicoAgenda), new BasicHttpBinding(), endereco);
            agenda.Open();
            _agenda = agenda;
        }

        /// <summary>
        /// Each call builds a fresh controller whose authorization filters have already run for the
        /// named action.
        /// </summary>
        private static AgendaController A(string acao, string metodo = "GET")
        {
            return Contexto.Criar<AgendaController>(acao, metodo);
        }

        private static NotificacaoController N(string acao, string metodo = "GET")
        {
            return Contexto.Criar<NotificacaoController>(acao, metodo);
        }

        private static ActionResult Salvar(AgendaModel model)
        {
            return A("SalvarCompromisso", "POST").SalvarCompromisso(model);
        }

        /// <summary>
        /// The new project's id is taken as the highest id after the save. That holds only because
        /// tests run one at a time, as set in Contexto.
        /// </summary>
        private static long NovoProjeto(string nome, int? responsavel = null)
        {
            Contexto.Criar<ProjetoController>("SalvarDadosProjeto", "POST").SalvarDadosProjeto(new Dominio.DTO.Projeto.DadosProjetoDTO
            {
                Nome = nome, StatusId = ProjetoTests.Status(nome), CidadeId = 1, UsuarioResponsavelId = responsavel
            });
            return Contexto.Escalar("select max(id) from projeto");
        }

        // Inclui o compromisso pela tela (início e término "dd/MM/yyyy HH:mm") e devolve o id.
        private static int Novo(long projeto, string assunto, string inicio = "20/12/2030 09:00", string termino = "20/12/2030 10:00",
                                Lembrete lembrete = Lembrete.SEM, long[] convidados = null)
        {
            // Each "dd/MM/yyyy HH:mm" string is split at the space into the model's separate date
            // and hour fields; "20/12/2030 09:00" gives "20/12/2030" and "09:00". A value with no
            // space throws here.
            var r = Salvar(new AgendaModel
            {
                ProjetoId = projeto, Assunto = assunto, DataInicio = inicio.Split(' ')[0], HoraInicio = inicio.Split(' ')[1],
                DataTermino = termino.Split(' ')[0], HoraTermino = termino.Split(' ')[1], Lembrete = lembrete, ConvidadosIds = convidados
            });
            // Status must be true before the id is read. The id is the highest compromisso id,
            // cast to int because the models use int ids.
            Assert.Equal(true, Contexto.Valor(r, "Status"));
            return (int)Contexto.Escalar("select max(id) from compromisso");
        }

        private static AgendaModel Abrir(int id)
        {
            return Contexto.Modelo<AgendaModel>(A("EditarCompromisso").EditarCompromisso(id));
        }

        private static ActionResult Editar(int id, Action<AgendaModel> mudar)
        {
            var model = Abrir(id);
            mudar(model);
            return Salvar(model);
        }

        private static List<AgendaModel> Listar(long projeto, string[] status = null, string dataInicio = null)
        {
            // Lists through the controller with the fixed leading arguments every test uses, plus
            // optional status names and a start-date filter. ToList lets callers call Single and
            // Select on the result more than once.
            return Contexto.Modelo<IEnumerable<AgendaModel>>(A("ListarCompromissos").ListarCompromissos(0, 0, 1, true, 10, projeto, status, dataInicio)).ToList();
        }

        private static long Lembretes(int compromisso, string data = "")
        {
            // Counts one appointment's reminders whose timestamp, as text, starts with the given
            // prefix, such as "2030-12-20 08:30". With no date the pattern is just '%', so every
            // reminder of that appointment counts.
            return Contexto.Escalar(string.Format("select count(*) from notificacao where compromisso_id = {0} and data::text like '{1}%'", compromisso, data));
        }

        // J30: inclui por SOAP com convidados e lembrete (início menos os minutos), lista, edita, tile;
        // sem lembrete ou concluído, o lembrete sai; as mensagens do serviço voltam pela falha SOAP.
        [Fact]
        public void CompromissoGravaPorSoapListaEEdita()
        {
            // One unique name serves as the project name and the subject, and, with spaces turned
            // into dots, as the guest's login.
            var nome = Contexto.Unico("Agenda");
            var projeto = NovoProjeto(nome);
            var login = nome.Replace(" ", ".");
            var convidado = ProjetoParte2Tests.NovoUsuario(login, 2);
            // The items are anonymous objects, so their Valor property is read by reflection. The
            // search by login must return exactly the new user.
            var achados = ((System.Collections.IEnumerable)((JsonResult)A("ListarConvidados").ListarConvidados(login)).Data).Cast<object>();
            Assert.Equal(new object[] { convidado }, achados.Select(c => c.GetType().GetProperty("Valor").GetValue(c)));

            // A 0 is passed among the guests. The check below that exactly one guest name is
            // stored shows the zero entry is not kept as a guest.
            var id = Novo(projeto, nome, lembrete: Lembrete.TrintaMinutos, convidados: new long[] { convidado, 0 });
            var item = Listar(projeto).Single();
            // A thirty-minute reminder before a 09:00 start is expected at 08:30 the same day. The
            // hour field carries a weekday abbreviation after the time.
            Assert.Equal(new object[] { id, nome, "Agendado", "20/12/2030", "09:00 SEX", 1L },
                         new object[] { item.Id, item.Assunto, item.Status, item.DataInicio, item.HoraInicio, Lembretes(id, "2030-12-20 08:30") });
            Assert.Equal(login, Abrir(id).ConvidadosNomes.Single());

            // The edit goes through Abrir and Salvar, so every field round-trips through the edit
            // form. Switching to a one-day reminder moves it to 09:00 the day before, and the
            // count of 1 shows the old reminder was replaced, not added to.
            Assert.Equal(true, Contexto.Valor(Editar(id, m => { m.Assunto = nome + " II"; m.HoraTermino = "11:30"; m.Lembrete = Lembrete.UmDia; }), "Status"));
            Assert.Equal(new object[] { nome + " II", "11:30 SEX", null, 1L },
                         new object[] { Abrir(id).Assunto, Abrir(id).HoraTermino, Abrir(id).ConvidadosNomes, Lembretes(id, "2030-12-19 09:00") });
            // With the Tile interface the model holds CompromissoDto items instead of AgendaModel.
            var tile = (PartialViewResult)A("ListarCompromissos").ListarCompromissos(0, 0, 1, true, 10, projeto, tipoInterface: TipoInterface.Tile);
            Assert.Equal(id, ((IEnumerable<CompromissoDto>)tile.Model).Single().Id);
            // Choosing no reminder removes the existing one.
            Editar(id, m => m.Lembrete = Lembrete.SEM);
            Assert.Equal(0, Lembretes(id));
            // Marking the appointment concluded removes its reminder even though a reminder is
            // still chosen.
            Editar(id, m => { m.Lembrete = Lembrete.UmaHora; m.Concluido = true; });
            Assert.Equal(0, Lembretes(id));

            // A missing subject and an end date before the start both come back in one response,
            // in this order.
            var r = Salvar(new AgendaModel { ProjetoId = projeto, DataInicio = "20/12/2030", DataTermino = "19/12/2030" });
            Assert.Equal(new[] { "O campo Assunto deve ser preenchido.", Agenda.DataTerminoAnteriorInicio }, (IEnumerable<string>)Contexto.Valor(r, "Mensagens"));

            // Um erro sem exceção interna (o contato que não existe mais) volta com a sua mensagem.
            r = Salvar(new AgendaModel { ProjetoId = projeto, Assunto = "Sem contato", Contato = true, ContatoId = 0 });
            // Only the arrival of exactly one non-null message is checked, since its text comes
            // from the service.
            Assert.NotNull(((IEnumerable<string>)Contexto.Valor(r, "Mensagens")).Single());
        }

        // J30: situação e filtros; o compromisso com contato leva o endereço dele, a agenda do contato o lista e a edição o mantém.
        [Fact]
        public void SituacaoFiltrosEContato()
        {
            var nome = Contexto.Unico("Filtro");
            var projeto = NovoProjeto(nome);
            // The contact listing below checks the city, state and street read back from this
            // contact.
            var contato = ContatoTests.Salvar(new ContatoModel { NomeContato = nome, IdTipoContato = ContatoTests.Categoria(nome), CidadeId = 6, Endereco = "Rua A" });
            // Three appointments: one in the future on the default date, one past and not
            // concluded, and one past and concluded, linked to the contact and saved without
            // hours.
            Novo(projeto, nome + " futuro");
            Novo(projeto, nome + " passado", "01/01/2020 09:00", "01/01/2020 10:00");
            Assert.Equal(true, Contexto.Valor(Salvar(new AgendaModel
            {
                ProjetoId = projeto, Assunto = nome + " feito", DataInicio = "02/01/2020", DataTermino = "02/01/2020", Concluido = true, ContatoId = contato
            }), "Status"));

            // Status is derived. Past and not concluded gives "Pendente", concluded gives
            // "Concluído", and future gives "Agendado". The expected order follows ascending start
            // date.
            Assert.Equal(new[] { "Pendente", "Concluído", "Agendado" }, Listar(projeto).Select(c => c.Status));
            // The status filter takes names without the accent ("Concluido"), although the listing
            // shows "Concluído".
            Assert.Equal(new[] { nome + " passado", nome + " feito" }, Listar(projeto, new[] { "Pendente", "Concluido" }).Select(c => c.Assunto));
            // A start-date filter of 01/06/2025 keeps only the appointment that starts after it.
            Assert.Equal(new[] { nome + " futuro" }, Listar(projeto, dataInicio: "01/06/2025").Select(c => c.Assunto));

            // With the Contato interface, a contact id and no project, the action renders the
            // contact's partial view and fills the address fields from the contact.
            var doContato = (PartialViewResult)A("ListarCompromissos").ListarCompromissos(0, 0, 1, false, 10, null, tipoInterface: TipoInterface.Contato, idContato: contato);
            var feito = ((IEnumerable<AgendaModel>)doContato.Model).Single();
            Assert.Equal(new object[] { "~/Views/Contatos/ContatoCompromissosItens.cshtml", nome + " feito", "Jundiaí", "SP", "Rua A" },
                         new object[] { doContato.ViewName, feito.Assunto, feito.Cidade, feito.Uf, feito.Logradouro });
            // O formulário de edição só leva o contato quando Contato vem marcado.
            Assert.True(Abrir(feito.Id).Contato);
            // The action takes the contact id as int, so the long returned by ContatoTests.Salvar
            // is cast.
            Assert.Equal(nome, Contexto.Modelo<ContatoDto>(A("ObterContatoCompromisso").ObterContatoCompromisso((int)contato)).NomeContato);
        }

        private static long Emails(string assunto, string texto = "")
        {
            // Counts sent e-mails by the subject built from the given word and by a body
            // substring. With no text given, any body matches.
            return Contexto.Escalar(string.Format("select count(*) from email_enviado where assunto = 'AlphaBook: compromisso {0}' and descricao like '%{1}%'", assunto, texto));
        }

        // J30: assumir o de outro manda os e-mails e leva o lembrete, o próprio não; só o responsável
        // (do compromisso ou do projeto) altera e exclui; excluir leva o lembrete e manda o e-mail.
        [Fact]
        public void AssumeAlteraEExclui()
        {
            // The project's responsible user is the new user, but the appointment is saved by the
            // logged-in administrator, who therefore owns it. That is why assuming it is refused
            // with ProprioResponsavel.
            var nome = Contexto.Unico("Assumir");
            var maria = ProjetoParte2Tests.NovoUsuario(nome.Replace(" ", "."), 1);
            var id = Novo(NovoProjeto(nome, maria), nome, lembrete: Lembrete.UmaHora);
            Assert.Equal(Agenda.ProprioResponsavel, Contexto.Valor(A("AssumirCompromisso", "POST").AssumirCompromisso(id), "Mensagens"));

            // Passa a ser de Maria (só ela o faria pela tela).
            Contexto.Sql(string.Format("update compromisso set usuario_responsavel_id = {0} where id = {1}; update notificacao set usuario_id = {0} where compromisso_id = {1}", maria, id));
            // The appointment and its project now both belong to another user, so the
            // administrator can neither edit nor delete it.
            Assert.Equal(Agenda.UsuarioNaoPodeAlterarCompromisso, Contexto.Valor(Editar(id, m => m.Assunto = "Outro"), "Mensagens"));
            Assert.Equal(Agenda.ErroExclusao, Contexto.Valor(A("ExcluirCompromisso", "POST").ExcluirCompromisso(id), "Mensagens"));

            // Assuming it back returns both the appointment and its reminder to user 1 and sends
            // two "assumido" e-mails whose body contains the name.
            Assert.Equal(true, Contexto.Valor(A("AssumirCompromisso", "POST").AssumirCompromisso(id), "Status"));
            Assert.Equal(new long[] { 1, 1, 2 }, new[]
            {
                Contexto.Escalar("select usuario_responsavel_id from compromisso where id = " + id),
                Contexto.Escalar("select usuario_id from notificacao where compromisso_id = " + id), Emails("assumido", nome)
            });

            // Deletion e-mails are counted before and after, because the empty body filter also
            // matches deletions from earlier tests.
            var excluidos = Emails("excluído");
            Assert.Equal(true, Contexto.Valor(A("ExcluirCompromisso", "POST").ExcluirCompromisso(id), "Status"));
            // After deletion the row and its reminders are gone, and exactly one new deletion
            // e-mail exists.
            Assert.Equal(new[] { 0, 0, excluidos + 1 }, new[] { Contexto.Escalar("select count(*) from compromisso where id = " + id), Lembretes(id), Emails("excluído") });
        }

        private static long NaoLidas()
        {
            // The count comes back in the JSON property "count". Convert.ToInt64 accepts whatever
            // numeric type it holds.
            return Convert.ToInt64(Contexto.Valor(N("ObterQuantidadeNotificacoesNaoLidas").ObterQuantidadeNotificacoesNaoLidas(), "count"));
        }

        private static List<NotificacaoDto> Notificacoes(ActionResult r)
        {
            return Contexto.Modelo<NotificacoesModel>(r).Notificacoes.ToList();
        }

        // J31: o lembrete chegado conta como não lido e é listado; lido, não lido, excluído; página
        // vazia no scroll dá null; excluir a que não existe dá o erro.
        [Fact]
        public void NotificacoesContamMarcamEExcluem()
        {
            var nome = Contexto.Unico("Notificacao");
            // A baseline is taken first because earlier tests may have left unread notifications
            // for the same user.
            var antes = NaoLidas();
            // A start 30 minutes from now with a one-hour reminder puts the reminder in the past,
            // so it is due at once and counts as unread. A start at 10:30 gives a reminder at
            // 09:30, before the current 10:00.
            var inicio = DateTime.Now.AddMinutes(30);
            var compromisso = Novo(NovoProjeto(nome), nome, inicio.ToString("dd/MM/yyyy HH:mm"), inicio.AddHours(1).ToString("dd/MM/yyyy HH:mm"), Lembrete.UmaHora);
            Assert.Equal(antes + 1, NaoLidas());
            // The notification for this appointment is picked out of the user's list by its
            // compromisso id.
            var id = Notificacoes(N("CarregarNotificacoes").CarregarNotificacoes()).Single(n => n.CompromissoId == compromisso).Id;

            // Two different actions change the state, one reporting Lida and one not, and the
            // unread count follows each change.
            Assert.Equal(true, Contexto.Valor(N("AlterarStatusNotificacaoParaLidaNaoLida", "POST").AlterarStatusNotificacaoParaLidaNaoLida((int)id, true), "Lida"));
            Assert.Equal(antes, NaoLidas());
            Assert.True(Notificacoes(N("ListarNotificacoes").ListarNotificacoes(1)).Single(n => n.Id == id).Lida);
            N("AlterarStatusParaLidaNaoLida", "POST").AlterarStatusParaLidaNaoLida((int)id, false);
            Assert.Equal(antes + 1, NaoLidas());

            Assert.Equal(true, Contexto.Valor(N("ExcluirNotificacaoUsuario", "POST").ExcluirNotificacaoUsuario(id), "sucess"));
            Assert.DoesNotContain(Notificacoes(N("ListarNotificacoes").ListarNotificacoes(1)), n => n.Id == id);
            // Asking for page 100000 with the second argument true returns null instead of an
            // empty view.
            Assert.Null(N("ListarNotificacoes").ListarNotificacoes(100000, true));
            // Deleting id -1 returns the ExcluirNotificacaoUsuarioErro message under the "error"
            // property.
            Assert.Equal(Notificacao.ExcluirNotificacaoUsuarioErro, Contexto.Valor(N("ExcluirNotificacaoUsuario", "POST").ExcluirNotificacaoUsuario(-1), "error"));
        }

        private static IEnumerable<string> Titulos(int usuario, long departamento, string nome)
        {
            // Reads notifications straight from the user service, by user id and department,
            // keeping only this test's titles by prefix. ToList runs before the client is
            // disposed, so the proxy is still open.
            using (var cliente = new Client<IServicoUsuario>())
                return cliente.Proxy.ListarNotificacoes(usuario, departamento).Where(n => n.Titulo.StartsWith(nome)).Select(n => n.Titulo).ToList();
        }

        // J31: postar com notificação avisa a quem a postagem se dirige, nunca o autor; curtir pela
        // notificação curte a postagem.
        [Fact]
        public void PostagemNotificaECurtePelaNotificacao()
        {
            var nome = Contexto.Unico("Aviso");
            // Two new users. Each one is later looked up in the department passed to Titulos.
            var maria = ProjetoParte2Tests.NovoUsuario(nome.Replace(" ", ".") + "m", 1);
            var joao = ProjetoParte2Tests.NovoUsuario(nome.Replace(" ", ".") + "j", 2);
            var projeto = NovoProjeto(nome);
            var antes = NaoLidas();
            // Three posts ask for a notification, each aimed at a different audience. The last one
            // asks for none, so it must reach nobody.
            foreach (var post in new[]
            {
                new PostagemModel { Titulo = nome + " todos", PrivacidadeId = 1, Notificacao = true },
                new PostagemModel { Titulo = nome + " departamento", PrivacidadeId = 3, DepartamentoId = 2, Notificacao = true },
                new PostagemModel { Titulo = nome + " Maria", PrivacidadeId = 5, UsuariosEspecificosIds = new[] { maria }, Notificacao = true },
                new PostagemModel { Titulo = nome + " sem aviso", PrivacidadeId = 1 }
            })
            {
                // The project and body are set in the loop, with the body equal to the title.
                post.ProjetoId = projeto;
                post.Postagem = post.Titulo;
                Assert.Equal(true, Contexto.Valor(Contexto.Criar<PostagemController>("Postar", "POST").Postar(post), "success"));
            }

            // The user named in the specific-user post sees it plus the post for everyone. The
            // other user sees the department post plus the post for everyone. Neither sees the
            // post without a notification.
            Assert.Equal(new[] { nome + " Maria", nome + " todos" }, Titulos(maria, 1, nome));
            Assert.Equal(new[] { nome + " departamento", nome + " todos" }, Titulos(joao, 2, nome));
            // The logged-in author receives none of these notifications, so the unread count is
            // unchanged.
            Assert.Equal(antes, NaoLidas());

            // Finds the notification id of the post for everyone by joining on its title.
            var id = Contexto.Escalar(string.Format("select n.id from notificacao n join postagem p on p.id = n.postagem_id where p.titulo = '{0} todos'", nome));
            Func<bool, long, string, object> curtir = (sim, notificacao, campo) => Contexto.Valor(N("CurtirNotificacaoPost", "POST").CurtirNotificacaoPost(sim, notificacao), campo);
            Func<object> curtidas = () => Contexto.Valor(N("ObterQuantidadeCurtirNotificacao", "POST").ObterQuantidadeCurtirNotificacao((int)id), "qtd");
            // curtir returns the "descurtindo" flag. Liking gives false and one like, unliking
            // gives true and zero likes, and id -1 returns the CurtirNotificacaoPost message under
            // "error".
            Assert.Equal(new object[] { false, 1 }, new[] { curtir(true, id, "descurtindo"), curtidas() });
            Assert.Equal(new object[] { true, 0 }, new[] { curtir(false, id, "descurtindo"), curtidas() });
            Assert.Equal(Notificacao.CurtirNotificacaoPost, curtir(true, -1, "error"));
        }
    }
}
