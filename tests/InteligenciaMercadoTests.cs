/*
 * Builds .xlsx spreadsheets in memory with ClosedXML and runs them through
 * InteligenciaMercadoController's import. ValidarImportacao returns a summary with counts, errors
 * and a temporary file name, and that name is what EfetivarImportacao applies or CancelarUpload
 * discards, so validation must come first. After an import, the tests check the parameter list,
 * the CSV export and the index, and also check that errors, cancelled uploads and wrong files are
 * refused.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.Mvc;
using ClosedXML.Excel;
using Lansazo.AlphaBook.Controllers;
using Lansazo.AlphaBook.Dominio.DTO.InteligenciaMercado;
using Lansazo.AlphaBook.Dominio.Mensagens;
using Lansazo.AlphaBook.Models.Admin.Cidade;
using Lansazo.AlphaBook.Models.InteligenciaMercado;
using Lansazo.AlphaBook.Tests.Apoio;
using Xunit;

namespace Lansazo.AlphaBook.Tests
{
    public class InteligenciaMercadoTests : Teste
    {
        /// <summary>
        /// The fifteen headers in the order validation expects on the first row; the refusal
        /// message lists them in the same order.
        /// </summary>
        internal static readonly string[] Titulos =
        {
            "UF", "Cidade", "Região Metropolitana", "Cidade Alvo", "População", "Taxa Crescimento Populacional", "Total Domicílios",
            "Domicílios Classe A", "Domicílios Classe B", "Domicílios Classe C1", "Domicílios Classe C2", "Domicílios Classe C3",
            "Domicílios Classe DE", "Índice de Desenvolvimento Municipal", "Índice de Violência Municipal"
        };

        internal static InteligenciaMercadoController C(string acao, string metodo = "GET")
        {
            return Contexto.Criar<InteligenciaMercadoController>(acao, metodo);
        }

        /// <summary>
        /// A planilha .xlsx enviada: os títulos na primeira linha e uma linha por item.
        /// </summary>
        internal static HttpPostedFileBase Planilha(string[] titulos, params object[][] linhas)
        {
            // The workbook and the stream are disposed only after ToArray has copied the bytes
            // out.
            using (var pasta = new XLWorkbook())
            using (var memoria = new MemoryStream())
            {
                var aba = pasta.AddWorksheet("Parametros");
                // The headers become row 1, followed by the data rows; rows may be shorter than
                // the headers, which leaves their trailing cells empty.
                var celulas = new object[][] { titulos }.Concat(linhas).ToList();

                for (var l = 0; l < celulas.Count; l++)
                    for (var c = 0; c < celulas[l].Length; c++)
                        aba.Cell(l + 1, c + 1).Value = celulas[l][c];

                pasta.SaveAs(memoria);
                return new ArquivoPostado("parametros.xlsx", memoria.ToArray());
            }
        }

        internal static ActionResult Validar(HttpPostedFileBase arquivo)
        {
            return C("ValidarImportacao", "POST").ValidarImportacao(arquivo);
        }

        internal static bool Sucesso(ActionResult r)
        {
            // Unboxing to bool throws if "Sucesso" is missing or is not a bool.
            return (bool)Contexto.Valor(r, "Sucesso");
        }

        internal static ImportacaoMercadoModel Sumario(ActionResult r)
        {
            // Every summary read first asserts that validation succeeded.
            Assert.True(Sucesso(r));
            return (ImportacaoMercadoModel)Contexto.Valor(r, "model");
        }

        private static List<ParametroMercadoDTO> Listar(string termo, bool cidadeAlvo = false)
        {
            // Only cidadeAlvo and the search term change between calls; the other arguments stay
            // fixed.
            var r = (PartialViewResult)C("ListarParametros").ListarParametros(1, 0, 1, null, null, cidadeAlvo, termo);
            return ((IEnumerable<ParametroMercadoDTO>)r.Model).ToList();
        }

        // J51: duas cidades cadastradas e uma não; validada e efetivada, a carga aparece na lista
        // (com os filtros), no CSV e na última atualização; uma nova carga atualiza e, cancelada,
        // não é mais efetivada.
        [Fact]
        public void ImportaListaExportaECancela()
        {
            var nome = "Mercado " + Guid.NewGuid().ToString("N").Substring(0, 8);
            foreach (var sufixo in new[] { " A", " B" })
                Contexto.Criar<AdminController>("SalvarCidade", "POST").SalvarCidade(new CidadeModel { Nome = nome + sufixo, SiglaEstado = "SP" });

            var sumario = Sumario(Validar(Planilha(Titulos,
                new object[] { "SP", nome + " A", "Campinas", "Sim", 1200000, 1.5, 400000, 1, 2, 3, 4, 5, 6, 0.81, 12.5 },
                new object[] { "sp", nome + " B", "", "Não", 50000 },
                new object[] { "SP", nome + " C", "", "", 1 })));
            // Rows A and B are included (B with lowercase "sp" and only five cells), and C counts
            // as an unregistered city, not as an error.
            Assert.Equal(new[] { 2, 0, 1, 0 }, new[] { sumario.NumeroCidadesIncluidas, sumario.NumeroCidadesAtualizadas, sumario.NumeroCidadesNaoCadastradas, sumario.NumeroErrosProcessamento });
            Assert.True(Sucesso(C("EfetivarImportacao").EfetivarImportacao(sumario.NomeArquivoTmp)));

            var lista = Listar(nome);
            Assert.Equal(new[] { nome + " A", nome + " B" }, lista.Select(p => p.nmCidade));
            // B left the growth rate empty, so it stays null instead of becoming 0.
            Assert.Equal(new decimal?[] { 1.5m, 0.81m, null }, new[] { lista[0].nuTaxaCrescimento, lista[0].nuIndiceDesenvMunicipal, lista[1].nuTaxaCrescimento });
            // Filtering by target city keeps only A, which was marked "Sim".
            Assert.Equal(nome + " A", Listar(nome, true).Single().nmCidade);

            var csv = Encoding.UTF8.GetString(C("ExportarParaCSV").ExportarParaCSV(new[] { "SP" }, null, true, nome).FileContents);
            Assert.Contains("UF;Cidade;Região Metropolitana;Cidade Alvo;População;", csv);
            // Numbers use Brazilian separators: 1200000 becomes "1.200.000" and 1.5 becomes "1,5".
            Assert.Contains("SP;" + nome + " A;Campinas;Sim;1.200.000;1,5;400.000;1;2;3;4;5;6;0,81;12,5", csv);
            // B is not a target city and is missing from the export made with true.
            Assert.DoesNotContain(nome + " B", csv);

            var index = (InteligenciaMercadoModel)((PartialViewResult)C("Index").Index()).Model;
            Assert.True(index.PodeAlterar);
            Assert.Equal("Administrador AlphaBook", index.UsuarioUltimaAtualizacao);

            // B already exists, so reloading it counts as one update and no inclusion.
            sumario = Sumario(Validar(Planilha(Titulos, new object[] { "SP", nome + " B", "", "Sim" })));
            Assert.Equal(new[] { 0, 1 }, new[] { sumario.NumeroCidadesIncluidas, sumario.NumeroCidadesAtualizadas });
            Assert.True(Sucesso(C("CancelarUpload").CancelarUpload(sumario.NomeArquivoTmp)));
            var r = C("EfetivarImportacao").EfetivarImportacao(sumario.NomeArquivoTmp);
            Assert.False(Sucesso(r));
            // After the cancel, the temporary file is no longer found.
            Assert.Equal(new[] { string.Format(Comum.NaoEncontrado, "Arquivo") }, (IEnumerable<string>)Contexto.Valor(r, "Messages"));
            // B's "Sim" was never applied, so A is still the only target city.
            Assert.Single(Listar(nome, true));
        }

        // J51: as linhas com erros vão no sumário e a efetivação é recusada com as mensagens; uma
        // planilha sem as colunas esperadas e um arquivo que não é planilha são recusados.
        [Fact]
        public void PlanilhaComErrosRecusada()
        {
            var sumario = Sumario(Validar(Planilha(Titulos, new object[] { "SP", "", "", "Talvez", "muitos" })));
            var erros = new[] { string.Format(Comum.DeveSerPreenchido, "Cidade"), "O campo Cidade Alvo deve ser Sim ou Não.", "O campo População deve ser um número." };
            Assert.Equal(erros, sumario.Erros.Select(e => e.Mensagem));
            // One row produced three errors, so the count is per message and not per row.
            Assert.Equal(3, sumario.NumeroErrosProcessamento);

            var r = C("EfetivarImportacao").EfetivarImportacao(sumario.NomeArquivoTmp);
            Assert.False(Sucesso(r));
            // The messages start with the refusal and then list each error prefixed "Linha 2:",
            // because the headers take row 1.
            Assert.Equal(new[] { "A planilha tem erros e não pode ser importada." }.Concat(erros.Select(e => "Linha 2: " + e)),
                         (IEnumerable<string>)Contexto.Valor(r, "Messages"));

            r = Validar(Planilha(new[] { "UF", "Cidade" }));
            Assert.False(Sucesso(r));
            // A file with only the "UF" and "Cidade" headers fails the header check, and the
            // message lists the expected columns.
            Assert.StartsWith("A planilha deve ter na primeira linha as colunas: UF, Cidade, Região Metropolitana,", ((IEnumerable<string>)Contexto.Valor(r, "Messages")).Single());

            // Text bytes with a .csv name are not a spreadsheet and are refused.
            Assert.False(Sucesso(Validar(new ArquivoPostado("parametros.csv", Encoding.UTF8.GetBytes("UF;Cidade")))));
        }
    }
}
