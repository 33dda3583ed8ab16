/*
 * Builds the result of importing a market-intelligence spreadsheet, and the load objects passed on
 * for processing. One factory copies counts given directly, and another copies them and the error
 * list from a validation summary. Two overloads of CriarDominio build a CargaInteligenciaMercado,
 * either from an uploaded file's name and bytes or from a stored reference and the user's session.
 */
using System;
using System.Collections.Generic;
using Lansazo.AlphaBook.Dominio;
using Lansazo.AlphaBook.Dominio.DTO.InteligenciaMercado;
using Lansazo.AlphaBook.Util;

namespace Lansazo.AlphaBook.Models.InteligenciaMercado
{
    public class ImportacaoMercadoModel
    {
        public int NumeroCidadesIncluidas { get; set; }
        public int NumeroCidadesAtualizadas { get; set; }
        public int NumeroCidadesNaoCadastradas { get; set; }
        public int NumeroErrosProcessamento { get; set; }
        public string NomeArquivoTmp { get; set; }
        public List<ErrosPlanilhaDTO> Erros { get; set; }

        /// <summary>
        /// Leaves Erros null and NumeroErrosProcessamento at 0, so a model built here reports no
        /// errors.
        /// </summary>
        public static ImportacaoMercadoModel CriarModel(int numeroCidadesIncluidas, int numeroCidadesAtualizadas, int numeroCidadesNaoCadastradas, string nomeArquivoTmp = null)
        {
            return new ImportacaoMercadoModel
            {
                NumeroCidadesAtualizadas = numeroCidadesAtualizadas,
                NumeroCidadesIncluidas = numeroCidadesIncluidas,
                NumeroCidadesNaoCadastradas = numeroCidadesNaoCadastradas,
                NomeArquivoTmp = nomeArquivoTmp
            };
        }

        /// <summary>
        /// Stores the name and bytes together with a hash of the content from
        /// SharepointMigrationCriptoUtil.GetHashMd5.
        /// </summary>
        internal static CargaInteligenciaMercado CriarDominio(string nomeArquivo, byte[] conteudoArquivo)
        {
            return new CargaInteligenciaMercado
            {
                NomeArquivo = nomeArquivo,
                ConteudoArquivo = conteudoArquivo,
                Hash = SharepointMigrationCriptoUtil.GetHashMd5(conteudoArquivo),
            };
        }

        /// <summary>
        /// idSessaoUsuario must have a value, because .Value throws InvalidOperationException when
        /// it is null.
        /// </summary>
        internal static CargaInteligenciaMercado CriarDominio(string referenciaSharepoint, int? idSessaoUsuario)
        {
            // When IsNullOrWhiteSpace reports true, the id is Guid.Empty; any other text must
            // parse as a Guid, or Guid.Parse throws FormatException.
            var idSharepoint = referenciaSharepoint.IsNullOrWhiteSpace() ? System.Guid.Empty : System.Guid.Parse(referenciaSharepoint);
            return new CargaInteligenciaMercado
            {
                ReferenciaSharepoint = referenciaSharepoint,
                idSessaoUsuario = idSessaoUsuario.Value,
                IdStream = idSharepoint
            };
        }

        /// <summary>
        /// The error count is 0 when sumario.erros is null and its Count otherwise, so
        /// NumeroErrosProcessamento matches Erros; sumario itself must not be null.
        /// </summary>
        public static ImportacaoMercadoModel PreencherModel(SumarioValidacaoPlanilhaDTO sumario)
        {
            return new ImportacaoMercadoModel
            {
                NomeArquivoTmp = sumario.referenciaArquivo,
                NumeroCidadesAtualizadas = sumario.NumeroCidadesAtualizadas,
                NumeroCidadesIncluidas = sumario.NumeroCidadesIncluidas,
                NumeroCidadesNaoCadastradas = sumario.NumeroCidadesNaoCadastradas,
                NumeroErrosProcessamento = sumario.erros == null ? 0 : sumario.erros.Count,
                Erros = sumario.erros
            };
        }
    }
}
