/*
 * One row of the ZTloans spreadsheet, the widest of the manual loads. It holds a sales document
 * with its customer, company, division, state, tower and unit, followed by dates, percentages and
 * paired monetary amounts. IPTU and condominium charges, payment and approval fields and the
 * distrato data come after these, all on top of the sheet fields from LinhaPlanilha.
 */
using System;

namespace Lansazo.AlphaBook.Dominio.DTO.PlanilhasBI
{
    /// <summary>
    /// Linha da planilha 24 (ZTloans) das cargas manuais.
    /// </summary>
    public class ZTloansDTO : LinhaPlanilha
    {
        public string DocSD { get; set; }
        /// <summary>
        /// Cliente is an int code with the name beside it, whereas some other sheets, such as
        /// AcaoJudicialDTO, keep the customer code as a string.
        /// </summary>
        public int Cliente { get; set; }
        public string NomeCliente { get; set; }
        public string Marcacao { get; set; }
        public string Empresa { get; set; }
        public string Divisao { get; set; }
        public string UF { get; set; }
        public string Torre { get; set; }
        public string Unidade { get; set; }
        public string Regiao { get; set; }
        public string Sequencia { get; set; }
        /// <summary>
        /// Every date here is a non-nullable DateTime, so a row that never receives a date holds
        /// DateTime.MinValue.
        /// </summary>
        public DateTime DataCalc { get; set; }
        public DateTime DataDistr { get; set; }
        public DateTime DataVenda { get; set; }
        public string IndCorr { get; set; }
        /// <summary>
        /// The percentages are plain decimals, and nothing in this type fixes whether they are
        /// fractions or whole percent values.
        /// </summary>
        public decimal PercVendido { get; set; }
        public decimal PercDev { get; set; }
        public decimal PercGaf { get; set; }
        public string PagoBA { get; set; }
        public string PagoBA2 { get; set; }
        /// <summary>
        /// Most amounts come in pairs, such as ValorV and ValorV2, each kept as its own column.
        /// ValorAcor and ValorD have no pair, and PagoBA and PagoBA2 are the text pair.
        /// </summary>
        public decimal ValorV { get; set; }
        public decimal ValorV2 { get; set; }
        public decimal ValorPlan { get; set; }
        public decimal ValorPlan2 { get; set; }
        public decimal ValorCont { get; set; }
        public decimal ValorCont2 { get; set; }
        public decimal ValorReve { get; set; }
        public decimal ValorReve2 { get; set; }
        public decimal TotalPago { get; set; }
        public decimal TotalPago2 { get; set; }
        public decimal ValorReti { get; set; }
        public decimal ValorReti2 { get; set; }
        public decimal ValorDe { get; set; }
        public decimal ValorDe2 { get; set; }
        public decimal Receita { get; set; }
        public decimal Receita2 { get; set; }
        public decimal ValorAR { get; set; }
        public decimal ValorAR2 { get; set; }
        public decimal ValorAcor { get; set; }
        public decimal ValorD { get; set; }
        public string PagadorCA { get; set; }
        /// <summary>
        /// IPTU and Condominio are decimals defaulting to 0, and SitIPTU is a separate text column.
        /// </summary>
        public decimal IPTU { get; set; }
        public string SitIPTU { get; set; }
        public decimal Condominio { get; set; }
        public string Situacao { get; set; }
        public string FormaPagamento { get; set; }
        public string Perm { get; set; }
        public string Empreendimento { get; set; }
        public string Torre2 { get; set; }
        public string Apartamento { get; set; }
        /// <summary>
        /// The approval fields are declared as text and date pairs in this order: Aprovacao1 with
        /// AprovacaoDT, then Aprovacao with AprovacaoDT1.
        /// </summary>
        public string Aprovacao1 { get; set; }
        public DateTime AprovacaoDT { get; set; }
        public string Aprovacao { get; set; }
        public DateTime AprovacaoDT1 { get; set; }
        public string FeitoPor { get; set; }
        public string Status { get; set; }
        public string SitProc { get; set; }
        public DateTime DataInicio { get; set; }
        public decimal ValoresVE { get; set; }
        public decimal ValoresA { get; set; }
        public DateTime DataIUltimaPar { get; set; }
        public decimal VlDistra { get; set; }
        public string DocVRev { get; set; }
        public string RevMonet { get; set; }
        public string motivoDe { get; set; }
        public string TextoM { get; set; }
        /// <summary>
        /// DataDistrato is a separate column from DataDistr, and both are kept.
        /// </summary>
        public DateTime DataDistrato { get; set; }
    }
}
