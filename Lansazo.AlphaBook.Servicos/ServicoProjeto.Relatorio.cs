/*
 * Builds a one-sheet xlsx of a project's data as title/value rows and returns it as a readable
 * stream. ObterRelatorioDadosProjeto loads the project, checks that it exists, loads its land data
 * and lays both out as two-column rows. CriarPlanilha writes the rows into cells, applies the
 * given styling, fits the column widths and saves the workbook into a new MemoryStream. The
 * pipeline, landbank and progress spreadsheets also pass through CriarPlanilha.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ClosedXML.Excel;
using Lansazo.AlphaBook.Dominio;
using Lansazo.AlphaBook.Dominio.Mensagens;

namespace Lansazo.AlphaBook.Servicos
{
    /// <summary>
    /// Planilhas (xlsx) dos dados do projeto e do terreno (J11).
    /// </summary>
    public partial class ServicoProjeto
    {
        public Stream ObterRelatorioDadosProjeto(DadosProjeto projeto, long departamentoId, int usuarioId)
        {
            var dados = ObterDadosProjeto(projeto.Id, usuarioId);

            // This check comes before the land data is loaded and before any field of dados is
            // read in the rows below.
            Validar(new[] { dados == null ? string.Format(Comum.NaoEncontrado, "Projeto") : null });

            var terreno = ObterDadosTerreno(projeto.Id, usuarioId, departamentoId);
            // Each row is a title and a value. A city is shown as "name/UF" only when it is set.
            // The address keeps only non-null, non-empty parts joined by ", ": "Rua A", 10, "",
            // "Centro" gives "Rua A, 10, Centro". Registries are joined by "; ", each as "number -
            // registry office" when the office is known.
            var linhas = new[]
            {
                new object[] { "Nome", dados.Nome },
                new object[] { "Código", dados.Codigo },
                new object[] { "Status", dados.NomeStatus },
                new object[] { "Produto", dados.NomeProduto },
                new object[] { "Responsável", dados.NomeResponsavel },
                new object[] { "Departamento", dados.NomeDepartamento },
                new object[] { "Cadastro", dados.DataCadastro.ToStringFormat() },
                new object[] { "Cidade", terreno.Cidade == null ? null : terreno.Cidade + "/" + terreno.EstadoId },
                new object[] { "Cidade secundária", terreno.CidadeSecundaria == null ? null : terreno.CidadeSecundaria + "/" + terreno.EstadoSecundarioId },
                new object[] { "CEP", terreno.Cep },
                new object[] { "Endereço", string.Join(", ", new object[] { terreno.Logradouro, terreno.Numero, terreno.Complemento, terreno.Bairro }
                                                               .Where(p => p != null && p.ToString() != "")) },
                new object[] { "Matrícula unificada", terreno.MatriculaUnificada },
                new object[] { "Área total", terreno.AreaTotal },
                new object[] { "Área do polígono", terreno.AreaPoligono },
                new object[] { "Matrículas", string.Join("; ", terreno.Matriculas.Select(m => m.Numero + (m.Cartorio == null ? "" : " - " + m.Cartorio))) }
            };

            // Column 1 holds the titles, so making it bold marks every title.
            return CriarPlanilha("Dados do projeto", linhas, planilha => planilha.Column(1).Style.Font.Bold = true);
        }

        /// <summary>
        /// Uma pasta xlsx de uma aba com as linhas dadas; destacar marca os títulos em negrito.
        /// </summary>
        private static Stream CriarPlanilha(string aba, IList<object[]> linhas, Action<IXLWorksheet> destacar)
        {
            using (var pasta = new XLWorkbook())
            {
                var planilha = pasta.Worksheets.Add(aba);

                // Zero-based indexes map to one-based cells, so linhas[0][1] lands in B1. Rows may
                // have different lengths.
                for (var i = 0; i < linhas.Count; i++)
                    for (var j = 0; j < linhas[i].Length; j++)
                        planilha.Cell(i + 1, j + 1).Value = linhas[i][j];

                destacar(planilha);
                planilha.Columns().AdjustToContents();

                // The workbook is disposed when the using block ends, but this stream is not; the
                // caller owns it.
                var arquivo = new MemoryStream();
                pasta.SaveAs(arquivo);
                // Rewinds the stream so the caller reads from the start. Without this, a read
                // would begin at the end and return nothing.
                arquivo.Position = 0;
                return arquivo;
            }
        }
    }
}
