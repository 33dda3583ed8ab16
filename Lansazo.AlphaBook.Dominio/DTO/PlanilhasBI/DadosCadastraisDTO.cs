/*
 * One row of the customer registration spreadsheet: the customer's code, birthday, address, sex,
 * occupation, incomes and marital status.
 */
using System;

namespace Lansazo.AlphaBook.Dominio.DTO.PlanilhasBI
{
    /// <summary>
    /// Linha da planilha 10 (DadosCadastrais) das cargas manuais.
    /// </summary>
    public class DadosCadastraisDTO : LinhaPlanilha
    {
        public int CodigoCliente { get; set; }
        public DateTime Aniversario { get; set; }
        /// <summary>
        /// CEP is a string, not a number, so leading zeros and any formatting are kept.
        /// </summary>
        public string CEP { get; set; }
        public string Cidade { get; set; }
        public string Estado { get; set; }
        public string Sexo { get; set; }
        public string Ocupacao { get; set; }
        public string RendaFormal { get; set; }
        public string RenfaInformal { get; set; }
        public string EstadoCivil { get; set; }
    }
}
