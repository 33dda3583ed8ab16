/*
 * One row of the participation base spreadsheet: a unit with its tower, building, area and status,
 * plus three participation shares and the apportionment factor, on top of the sheet fields
 * inherited from LinhaPlanilha.
 */
namespace Lansazo.AlphaBook.Dominio.DTO.PlanilhasBI
{
    /// <summary>
    /// Linha da planilha 8 (BaseParticipacao) das cargas manuais.
    /// </summary>
    public class BaseParticipacaoDTO : LinhaPlanilha
    {
        public string Ref { get; set; }
        public string Empr { get; set; }
        public string UEc { get; set; }
        public string NumeroUnidadeEconomica { get; set; }
        public string Prumada { get; set; }
        /// <summary>
        /// TipoEdificio, UnidResid and Torre are ints, so these columns hold whole numbers only,
        /// while Unidade and NomeTorre stay text.
        /// </summary>
        public int TipoEdificio { get; set; }
        public int UnidResid { get; set; }
        public string Unidade { get; set; }
        public string CodigoJDERI { get; set; }
        public decimal Metragem { get; set; }
        public int Torre { get; set; }
        public string NomeTorre { get; set; }
        public string GestaoImobiliaria { get; set; }
        public string PermutaFinanceira { get; set; }
        public string Edificio { get; set; }
        public string StatusUnidade { get; set; }
        public decimal FatorApropriacao { get; set; }
        /// <summary>
        /// The three participation shares are separate decimals, and nothing here checks how they
        /// relate to each other; each is 0 unless set.
        /// </summary>
        public decimal ParticipacaoSocio { get; set; }
        public decimal ParticipacaoParceiro { get; set; }
        public decimal ParticipacaoAUSA { get; set; }
        public string TipoUnidadeVenda { get; set; }
    }
}
