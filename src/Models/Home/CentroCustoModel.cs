/*
 * Maps a cost center between the domain entity and the form. Dates go to and from display strings,
 * and a null entity gives an empty model for creation.
 */
using Lansazo.AlphaBook.Dominio;

namespace Lansazo.AlphaBook.Models.Home
{
    public class CentroCustoModel
    {
        public long Id { get; set; }
        public string Codigo { get; set; }
        public int? Ordem { get; set; }
        public string DataCriacao { get; set; }
        public string CodigoEmpresa { get; set; }
        public string RazaoSocial { get; set; }
        public string CNPJ { get; set; }
        public string ContratoSocial { get; set; }
        public string Observacoes { get; set; }
        public bool Ativo { get; set; }
        public bool Edicao { get { return Id > 0; } }

        public static CentroCustoModel CriarModel(CentroCusto centroCusto = null)
        {
            // A null entity gives an empty model with Id 0, so Edicao is false.
            if (centroCusto == null)
                return new CentroCustoModel();

            return new CentroCustoModel
            {
                Id = centroCusto.Id,
                Codigo = centroCusto.Codigo,
                Ordem = centroCusto.Ordem,
                DataCriacao = centroCusto.DataCriacao.ToStringFormat(),
                CodigoEmpresa = centroCusto.CodigoEmpresa,
                RazaoSocial = centroCusto.RazaoSocial,
                CNPJ = centroCusto.CNPJ,
                ContratoSocial = centroCusto.ContratoSocial,
                Ativo = centroCusto.Ativo,
                Observacoes = centroCusto.Observacoes
            };
        }

        public CentroCusto CriarDominio()
        {
            // An empty Ordem is saved as 0, and DataCriacao goes through ToDateTimeNullable.
            return new CentroCusto
            {
                Id = Id,
                Codigo = Codigo,
                Ordem = Ordem.GetValueOrDefault(),
                DataCriacao = DataCriacao.ToDateTimeNullable(),
                CodigoEmpresa = CodigoEmpresa,
                RazaoSocial = RazaoSocial,
                CNPJ = CNPJ,
                ContratoSocial = ContratoSocial,
                Ativo = Ativo,
                Observacoes = Observacoes
            };
        }
    }
}
