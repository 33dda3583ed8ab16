/*
 * Cost centre record with a code and sort order, the company's code, RazaoSocial, CNPJ,
 * ContratoSocial and notes, an optional creation date and an active flag.
 */
using System;

namespace Lansazo.AlphaBook.Dominio
{
    public class CentroCusto
    {
        public long Id { get; set; }
        public string Codigo { get; set; }
        public int Ordem { get; set; }
        public DateTime? DataCriacao { get; set; }
        public string CodigoEmpresa { get; set; }
        public string RazaoSocial { get; set; }
        public string CNPJ { get; set; }
        public string ContratoSocial { get; set; }
        public string Observacoes { get; set; }
        public bool Ativo { get; set; }
    }
}
