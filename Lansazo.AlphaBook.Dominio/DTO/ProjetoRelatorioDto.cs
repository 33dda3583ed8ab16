using System;

namespace Lansazo.AlphaBook.Dominio.DTO
{
    /// <summary>
    /// Um projeto nos relatórios de pipeline e de landbank (J48, J49): unidades e valor de venda
    /// (VGV) somam os dados financeiros por uso; a etapa atual é a primeira da linha do tempo ainda
    /// não concluída, e a maturação é o ano em que a linha do tempo termina.
    /// </summary>
    public class ProjetoRelatorioDto
    {
        public long Id { get; set; }
        public string Codigo { get; set; }
        public string Nome { get; set; }
        public string Cidade { get; set; }
        public string UfId { get; set; }
        public string NomeStatus { get; set; }
        public string NomeProduto { get; set; }
        public string NomeResponsavel { get; set; }
        public DateTime DataCadastro { get; set; }
        public decimal? AreaTotal { get; set; }
        public int? QuantidadeUnidades { get; set; }
        public decimal? ValorVenda { get; set; }
        public string NomeEtapaAtual { get; set; }
        public int? Maturacao { get; set; }
    }
}
