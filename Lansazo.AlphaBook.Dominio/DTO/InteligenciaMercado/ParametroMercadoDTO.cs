/*
 * Holds one city's market parameters as nullable decimals, with a matching set of read-only string
 * properties that format them for CSV export. Every numeric ...Exportacao getter goes through
 * Formatar with one shared pt-BR culture. Counts use N0 and indices use G, and a missing value
 * exports as an empty cell. CidadeAlvo becomes "Sim" or "Não".
 */
using System.Globalization;

namespace Lansazo.AlphaBook.Dominio.DTO.InteligenciaMercado
{
    /// <summary>
    /// Parâmetros de mercado de uma cidade; as propriedades ...Exportacao são os valores como
    /// texto para o CSV.
    /// </summary>
    public class ParametroMercadoDTO
    {
        /// <summary>
        /// The culture is fixed, so exported numbers do not depend on the server's current culture.
        /// For example, 1234567m formatted with N0 gives "1.234.567", with a period as the group
        /// separator.
        /// </summary>
        private static readonly CultureInfo Cultura = CultureInfo.GetCultureInfo("pt-BR");

        public int CidadeId { get; set; }
        public string NmUF { get; set; }
        public string nmCidade { get; set; }
        public string nmRegiao { get; set; }
        public bool CidadeAlvo { get; set; }
        public decimal? nuPopulacao { get; set; }
        public decimal? nuTaxaCrescimento { get; set; }
        public decimal? nuDomiciliosTotal { get; set; }
        public decimal? nuDomiciliosClasseA { get; set; }
        public decimal? nuDomiciliosClasseB { get; set; }
        public decimal? nuDomiciliosClasseC1 { get; set; }
        public decimal? nuDomiciliosClasseC2 { get; set; }
        public decimal? nuDomiciliosClasseC3 { get; set; }
        public decimal? nuDomiciliosClasseDE { get; set; }
        public decimal? nuIndiceDesenvMunicipal { get; set; }
        public decimal? nuIndiceViolenciaMunicipal { get; set; }

        public string CidadeAlvoExportacao { get { return CidadeAlvo ? "Sim" : "Não"; } }
        /// <summary>
        /// N0 adds group separators and shows no decimal places, which suits whole counts such as
        /// population and households.
        /// </summary>
        public string nuPopulacaoExportacao { get { return Formatar(nuPopulacao, "N0"); } }
        public string nuDomiciliosTotalExportacao { get { return Formatar(nuDomiciliosTotal, "N0"); } }
        public string nuDomiciliosClasseAExportacao { get { return Formatar(nuDomiciliosClasseA, "N0"); } }
        public string nuDomiciliosClasseBExportacao { get { return Formatar(nuDomiciliosClasseB, "N0"); } }
        public string nuDomiciliosClasseC1Exportacao { get { return Formatar(nuDomiciliosClasseC1, "N0"); } }
        public string nuDomiciliosClasseC2Exportacao { get { return Formatar(nuDomiciliosClasseC2, "N0"); } }
        public string nuDomiciliosClasseC3Exportacao { get { return Formatar(nuDomiciliosClasseC3, "N0"); } }
        public string nuDomiciliosClasseDEExportacao { get { return Formatar(nuDomiciliosClasseDE, "N0"); } }
        /// <summary>
        /// G keeps the value's own digits with a comma as the decimal separator, so 0.745m exports
        /// as "0,745".
        /// </summary>
        public string nuIndiceDesenvMunicipalExportacao { get { return Formatar(nuIndiceDesenvMunicipal, "G"); } }
        public string nuIndiceViolenciaMunicipalExportacao { get { return Formatar(nuIndiceViolenciaMunicipal, "G"); } }

        private static string Formatar(decimal? valor, string formato)
        {
            // A null value gives string.Empty rather than "0", so a missing parameter stays blank
            // in the CSV instead of looking like a real zero.
            return valor.HasValue ? valor.Value.ToString(formato, Cultura) : string.Empty;
        }
    }
}
