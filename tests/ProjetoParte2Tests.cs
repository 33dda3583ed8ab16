/*
 * Drives the second group of project screens: contract and advances, meeting minutes with privacy,
 * market data and documentation reminders, financial data per use with xlsx export, received
 * projects and department listings. It reuses NovoProjeto, Projeto and Mensagens from
 * ProjetoTests, and the spreadsheet import helpers from InteligenciaMercadoTests. Each test names
 * its rows with Contexto.Unico, then checks persisted effects through reloaded models or SQL,
 * including rows in email_enviado. Several steps depend on earlier ones in the same test; for
 * example, a handover clears the responsible before the reminder is retried.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Web.Mvc;
using ClosedXML.Excel;
using Lansazo.AlphaBook.Controllers;
using Lansazo.AlphaBook.Dominio;
using Lansazo.AlphaBook.Dominio.DTO;
using Lansazo.AlphaBook.Dominio.DTO.Projeto;
using Lansazo.AlphaBook.Models.Admin.Cidade;
using Lansazo.AlphaBook.Models.Home;
using Lansazo.AlphaBook.Servicos.Contratos;
using Lansazo.AlphaBook.Tests.Apoio;
using Resource.Services;
using Xunit;
using static Lansazo.AlphaBook.Tests.InteligenciaMercadoTests;
using static Lansazo.AlphaBook.Tests.ProjetoTests;

namespace Lansazo.AlphaBook.Tests
{
    /// <summary>
    /// Projetos, parte 2 (J18-J21, J23, J24): contrato, atas, mercado e cobrança, dados
    /// financeiros, projetos recebidos e do departamento.
    /// </summary>
    public class ProjetoParte2Tests : Teste
    {
        /// <summary>
        /// Creates the user in the given department, with an e-mail derived from the login that the
        /// e-mail assertions rely on; the cargo only depends on whether the department is 1, and
        /// the id is read back by the unique login.
        /// </summary>
        internal static int NovoUsuario(string login, long departamento)
        {
            Contexto.Criar<AdminController>("SalvarUsuario", "POST").SalvarUsuario(new UsuarioDto
            {
                Login = login, Nome = login, Email = login + "@lansazo.example", DepartamentoId = departamento, IdCargo = departamento == 1 ? 4 : 8
            });
            return (int)Contexto.Escalar(string.Format("select id from usuario where login = '{0}'", login));
        }

        /// <summary>
        /// Formats with the invariant culture so decimals print with a dot: a stored 100.5m reads
        /// back as 100.50 and prints "100.50", and null prints "".
        /// </summary>
        private static string Texto(decimal? valor)
        {
            return valor.HasValue ? valor.Value.ToString(CultureInfo.InvariantCulture) : "";
        }

        // J18: contrato e adiantamentos (sem as linhas em branco); adiantamento sem data e valor dá as mensagens.
        [Fact]
        public void ContratoComAdiantamentos()
        {
            var id = NovoProjeto(Contexto.Unico("Contrato"));
            var model = Contexto.Modelo<InformacoesContratoModel>(Projeto("InformacoesContrato").InformacoesContrato(id));
            // A project without a contract gets an Id of 0, an editable form and no advances.
            Assert.Equal(new object[] { 0L, true, 0 }, new object[] { model.Id, model.PermitidoAlteracao, model.Adiantamentos.Length });

            model.DataAssinatura = new DateTime(2026, 3, 1);
            // The advances are listed out of date order, and the last one is left entirely blank.
            model.Adiantamentos = new[]
            {
                new ParticularidadeAdiantamento { Data = new DateTime(2026, 6, 1), Valor = 200m, Descricao = "Segunda" },
                new ParticularidadeAdiantamento { Data = new DateTime(2026, 4, 1), Valor = 100.5m, Descricao = "Sinal" },
                new ParticularidadeAdiantamento()
            };
            // On success, Data carries the saved contract's id, which is compared with the
            // reloaded model's Id.
            var contrato = Contexto.Valor(Projeto("SalvarInformacoesContrato", "POST").SalvarInformacoesContrato(model), "Data");
            model = Contexto.Modelo<InformacoesContratoModel>(Projeto("InformacoesContrato").InformacoesContrato(id));
            // The blank advance is dropped, the rest come back in date order (April before June),
            // and values are kept with two decimals.
            Assert.Equal(new object[] { contrato, new DateTime(2026, 3, 1), "Sinal|100.50,Segunda|200.00" },
                         new object[] { model.Id, model.DataAssinatura, string.Join(",", model.Adiantamentos.Select(a => a.Descricao + "|" + Texto(a.Valor))) });


            model.Adiantamentos = new[] { new ParticularidadeAdiantamento { Descricao = "Sem data" } };
            // An advance with only a description fails twice, the date message first and then the
            // value message.
            Assert.Equal(new[] { "A data do adiantamento deve ser preenchida.", "O campo Valor do adiantamento deve ser preenchido." },
                         Mensagens(Projeto("SalvarInformacoesContrato", "POST").SalvarInformacoesContrato(model)));
        }

        // J19: atas incluídas, listadas (mais recente primeiro) e editadas; cada um vê as públicas, as do seu departamento e as dirigidas a ele.
        [Fact]
        public void AtasRespeitamAPrivacidade()
        {
            var id = NovoProjeto(Contexto.Unico("Atas"));
            var login = Contexto.Unico("ata").Replace(" ", ".");
            var outro = NovoUsuario(login, 2);

            // Pública uses privacy 1 and includes a blank participant, Aquisição uses 3 with
            // department 1, and Dirigida uses 5 with the department-2 user as its specific
            // recipient.
            foreach (var ata in new[]
            {
                new AtaReuniaoModel { Titulo = "Pública", Data = "01/03/2026", PrivacidadeId = 1, Participantes = new[] { "Ana", " " } },
                new AtaReuniaoModel { Titulo = "Aquisição", Data = "02/03/2026", PrivacidadeId = 3, DepartamentoPrivacidadeId = 1 },
                new AtaReuniaoModel { Titulo = "Dirigida", Data = "03/03/2026", PrivacidadeId = 5, UsuariosEspecificosIds = new[] { outro } }
            })
            {
                ata.ProjetoId = id;
                Assert.Equal(true, Contexto.Valor(Projeto("SalvarAtaReuniao", "POST").SalvarAtaReuniao(ata), "Success"));
            }

            var lista = Contexto.Modelo<IEnumerable<AtaReuniaoModel>>(Projeto("ListarAtasReunioes").ListarAtasReunioes(id)).ToList();
            // Minutes come back newest date first, and the blank participant " " has been dropped,
            // leaving only Ana.
            Assert.Equal(new[] { "Dirigida|", "Aquisição|", "Pública|Ana" }, lista.Select(a => a.Titulo + "|" + string.Join(",", a.Participantes)));
            using (var servico = new Client<IServicoProjeto>())
                Assert.Equal(new[] { "Dirigida", "Pública" }, servico.Proxy.ListarAtasReunioes(id, outro, 2, 1, 5).Select(a => a.Titulo));

            var edicao = Contexto.Modelo<AtaReuniaoModel>(Projeto("EditarAtaReuniao").EditarAtaReuniao(id, lista[0].Id));
            // lista[0] is Dirigida, and its edit form returns the specific user as a login.
            Assert.Equal(new object[] { 5, "03/03/2026", login }, new object[] { edicao.PrivacidadeId, edicao.Data, edicao.UsuariosEspecificos.Single() });
            edicao.Titulo = "Revista";
            // The edit model keeps its id, so saving renames the same minute, which is still
            // listed first.
            Projeto("SalvarAtaReuniao", "POST").SalvarAtaReuniao(edicao);
            Assert.Equal("Revista", Contexto.Modelo<IEnumerable<AtaReuniaoModel>>(Projeto("ListarAtasReunioes").ListarAtasReunioes(id)).First().Titulo);

            var erro = Projeto("SalvarAtaReuniao", "POST").SalvarAtaReuniao(new AtaReuniaoModel { ProjetoId = id, Data = "01/03/2026", PrivacidadeId = 3 });
            // Privacy 3 without a department, plus a missing title, yields both messages.
            Assert.Equal(new[] { "O campo Título deve ser preenchido.", "O campo Departamento deve ser selecionado." }, Mensagens(erro));
        }

        // J20: os dados de mercado da cidade do projeto (sem cidade, nenhum); a cobrança vai para o
        // responsável, e sem mensagem ou sem responsável dá as mensagens.
        [Fact]
        public void MercadoECobrancaDeDocumentacao()
        {
            var nome = Contexto.Unico("Mercado");
            Contexto.Criar<AdminController>("SalvarCidade", "POST").SalvarCidade(new CidadeModel { Nome = nome, SiglaEstado = "MG" });
            // One spreadsheet row for the new city is validated, and the summary gives the
            // temporary file that is then imported.
            var carga = Sumario(Validar(Planilha(Titulos, new object[] { "MG", nome, "Região", "Sim", 300000, 1.5 }))).NomeArquivoTmp;
            Assert.True(Sucesso(C("EfetivarImportacao").EfetivarImportacao(carga)));
            var id = NovoProjeto(nome, (int)Contexto.Escalar(string.Format("select id from cidade where nome = '{0}'", nome)));
            var dados = Contexto.Modelo<DadosCidadeDto>(Projeto("InteligenciaMercado").InteligenciaMercado(id));
            // The imported row becomes the city's market data: population 300000, growth 1.5, and
            // the Sim cell reads as CidadeAlvo true.
            Assert.Equal(new object[] { nome, 300000m, 1.5m, true }, new object[] { dados.nmCidade, dados.nuPopulacao, dados.nuTaxaCrescimento, dados.CidadeAlvo });
            // A project with no city has no market data, so the model is null.
            Assert.Null(Contexto.Modelo<DadosCidadeDto>(Projeto("InteligenciaMercado").InteligenciaMercado(NovoProjeto(nome + " sem cidade", null))));

            var email = Contexto.Modelo<EmailDto>(Projeto("CobrarDocumentacao").CobrarDocumentacao(id));
            // The reminder form is addressed to the responsible's name and quotes the project name
            // in its subject.
            Assert.Equal(new[] { "Administrador AlphaBook", "AlphaBook: documentação do projeto " + nome }, new[] { email.Nome, email.Assunto });
            Assert.Equal(new[] { "O campo Mensagem deve ser preenchido." }, Mensagens(Projeto("EnviarCobrancaDocumentacao", "POST").EnviarCobrancaDocumentacao(email)));
            email.Descricao = "Envie a matrícula.";
            Assert.Equal(true, Contexto.Valor(Projeto("EnviarCobrancaDocumentacao", "POST").EnviarCobrancaDocumentacao(email), "Success"));
            // Exactly one sent e-mail is recorded, to the responsible's address.
            Assert.Equal(1, Contexto.Escalar(string.Format("select count(*) from email_enviado where projeto_id = {0} and destinatario = 'admin.alphabook@lansazo.example'", id)));

            // The handover leaves the project without a responsible, so the next reminder has no
            // recipient.
            Projeto("SalvarPassagemProjeto", "POST").SalvarPassagemProjeto(new EfetuarPassagemModel { IdProjeto = id, IdDepartamento = 2, Consideracoes = "Ok" });
            Assert.Equal(new[] { "E-mail do responsável pelo projeto não encontrado." }, Mensagens(Projeto("EnviarCobrancaDocumentacao", "POST").EnviarCobrancaDocumentacao(email)));
        }

        // J21: os usos padrão entram na tela; os dados por uso são gravados, exportados em xlsx e validados.
        [Fact]
        public void DadosFinanceirosPorUsoEPlanilha()
        {
            var nome = Contexto.Unico("Uso");
            Contexto.Criar<AdminController>("SalvarUso", "POST").SalvarUso(new Uso { Nome = nome + " padrão", Padrao = true });
            Contexto.Criar<AdminController>("SalvarUso", "POST").SalvarUso(new Uso { Nome = nome + " extra" });
            var padrao = (int)Contexto.Escalar(string.Format("select id from uso where nome = '{0} padrão'", nome));
            // This assumes that the two uses just saved received consecutive ids.
            var extra = padrao + 1;
            var id = NovoProjeto(nome);

            var tela = Contexto.Modelo<DadosFinanceirosDto>(Projeto("DadosFinanceiros").DadosFinanceiros(id));
            // Only the default use appears on the screen of a new project.
            Assert.Equal(new[] { true, false }, new[] { padrao, extra }.Select(u => tela.Usos.Any(d => d.Uso.Id == u)));
            var linha = Contexto.Modelo<DadosFinanceirosUsoModel>(Projeto("DadosFinanceirosUso").DadosFinanceirosUso(7, string.Join(",", tela.Usos.Select(u => u.Uso.Id))));
            Assert.Contains(linha.Usos, u => u.Id == extra);

            Func<int, DadosFinanceirosUso> uso = u => new DadosFinanceirosUso { Uso = new Uso { Id = u } };
            // This sets up one line with a value, one with units, and a blank line with use 0,
            // which is ignored because it has no data.
            tela.Usos = new List<DadosFinanceirosUso> { uso(extra), uso(padrao), uso(0) };
            tela.Usos[0].ValorVenda = 5000000m;
            tela.Usos[1].QuantidadeUnidades = 200;
            Assert.Equal(true, Contexto.Valor(Projeto("SalvarDadosFinanceiros", "POST").SalvarDadosFinanceiros(tela), "Success"));
            // Filtering ids from the default use onward drops other uses; the default use comes
            // first with 200 units and no value, then the extra use with 5000000.00.
            var salvos = Contexto.Modelo<DadosFinanceirosDto>(Projeto("DadosFinanceiros").DadosFinanceiros(id)).Usos.Where(u => u.Uso.Id >= padrao);
            Assert.Equal(new[] { "200|", "|5000000.00" }, salvos.Select(u => u.QuantidadeUnidades + "|" + Texto(u.ValorVenda)));

            var arquivo = (FileStreamResult)Projeto("ObterRelatorioDadosFinanceiros").ObterRelatorioDadosFinanceiros(id, "F1");
            Assert.Equal("DadosFinanceiros-F1.xlsx", arquivo.FileDownloadName);
            // Row 2 is the header, the uses follow in rows 3 and 4, and column C holds the extra
            // use's sale value.
            using (var pasta = new XLWorkbook(arquivo.FileStream))
                Assert.Equal(new[] { "Uso", nome + " padrão", nome + " extra", "5000000" }, new[] { "A2", "A3", "A4", "C4" }.Select(c => pasta.Worksheet(1).Cell(c).GetString()));

            // A line with a quantity but no use, plus the same use on two lines, gives the two
            // messages in this order.
            tela.Usos = new List<DadosFinanceirosUso> { uso(0), uso(extra), uso(extra) };
            tela.Usos[0].QuantidadeUnidades = 1;
            Assert.Equal(new[] { "O campo Uso deve ser selecionado.", "O mesmo uso não pode estar em duas linhas." }, Mensagens(Projeto("SalvarDadosFinanceiros", "POST").SalvarDadosFinanceiros(tela)));
        }

        private static ProjetosRecebidosController Recebidos(string acao, string metodo = "GET")
        {
            return Contexto.Criar<ProjetosRecebidosController>(acao, metodo);
        }

        // J23: o projeto que volta ao departamento sem responsável é recebido; o contato principal, a atribuição (só a usuário do departamento) e o e-mail.
        [Fact]
        public void ProjetosRecebidosEAtribuicaoDeResponsavel()
        {
            var nome = Contexto.Unico("Recebido");
            var id = NovoProjeto(nome);
            // Handing over to 2 and back to 1 leaves the project in department 1 without a
            // responsible, which makes it a received project.
            foreach (var destino in new[] { 2, 1 })
                Projeto("SalvarPassagemProjeto", "POST").SalvarPassagemProjeto(new EfetuarPassagemModel { IdProjeto = id, IdDepartamento = destino, Consideracoes = "Ok" });
            Func<IEnumerable<ProjetoDto>> recebidos = () => Contexto.Modelo<IEnumerable<ProjetoDto>>(
                Recebidos("ListarProjetosRecebidos").ListarProjetosRecebidos(0, 0, 1, null, new[] { "SP" }, "paulo", null, nome));
            Assert.Equal(id, recebidos().Single().Id);

            Contexto.Sql(string.Format("insert into contato (nome) values ('{0}')", nome));
            var contato = Contexto.Escalar(string.Format("select id from contato where nome = '{0}'", nome));
            Projeto("AssociarContato", "POST").AssociarContato(contato, id);
            Projeto("SalvarContatoMaster", "POST").SalvarContatoMaster(contato, id);
            Assert.Equal(nome, Contexto.Modelo<ContatoDto>(Recebidos("ObterContatoPrincipalProjeto").ObterContatoPrincipalProjeto((int)id)).Nome);

            var login = nome.Replace(" ", ".");
            var deOutro = NovoUsuario(login + ".i", 2);
            // A department-2 user cannot take a project that sits in department 1.
            Assert.Equal(new[] { "Usuário ativo do departamento do projeto não encontrado." }, Mensagens(Recebidos("AtribuirProjetoAUsuario", "POST").AtribuirProjetoAUsuario(id, deOutro)));
            var usuario = NovoUsuario(login, 1);
            Assert.Equal(true, Contexto.Valor(Recebidos("AtribuirProjetoAUsuario", "POST").AtribuirProjetoAUsuario(id, usuario), "Success"));
            // With a responsible assigned, the project leaves the received list.
            Assert.Empty(recebidos());

            Assert.Equal(true, Contexto.Valor(Recebidos("EnviarEmailAtribuicaoUsuarioResponsavel", "POST").EnviarEmailAtribuicaoUsuarioResponsavel(id, usuario), "Success"));
            // The message goes to the new user's address, and its body includes the project name,
            // its "C-" code and São Paulo/SP.
            Assert.Equal(1, Contexto.Escalar(string.Format("select count(*) from email_enviado where destinatario = '{0}@lansazo.example' and descricao like '%{1} (código C-%São Paulo/SP.'", login, nome)));
        }

        // J24: projetos do departamento pelos filtros, o responsável e a lista de departamentos.
        [Fact]
        public void ProjetosDoDepartamentoEResponsavel()
        {
            var nome = Contexto.Unico("Departamento");
            var a = NovoProjeto(nome + " A");
            // The second argument is the city id, not a department, so both projects sit in
            // department 1.
            NovoProjeto(nome + " B", 2);
            Func<string, IEnumerable<string>> listar = ids => Contexto.Modelo<IEnumerable<ProjetoDto>>(
                Contexto.Criar<ProjetosDepartamentoController>("ListarProjetosDepartamento").ListarProjetosDepartamento(0, 0, 1, null, null, null, null, nome, ids)).Select(p => p.Nome);
            Assert.Equal(new[] { nome + " A", nome + " B" }, listar(null));
            // An id list "a,0" keeps only A, because 0 matches no project.
            Assert.Equal(new[] { nome + " A" }, listar(a + ",0"));

            Assert.Equal("Administrador", Contexto.Modelo<UsuarioDto>(Contexto.Criar<ProjetosDepartamentoController>("ObterResponsavelProjeto").ObterResponsavelProjeto(1)).Nome);
            var departamentos = (JsonResult)Contexto.Criar<DepartamentoController>("ListarDepartamentos").ListarDepartamentos("incorp");
            // The term "incorp" matches Incorporação, and the data comes back as "id|name"
            // strings.
            Assert.Equal(new[] { "2|Incorporação" }, (IEnumerable<string>)departamentos.Data);
        }
    }
}
