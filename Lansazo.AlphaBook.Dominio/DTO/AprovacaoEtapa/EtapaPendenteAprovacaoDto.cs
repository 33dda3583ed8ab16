using System;

namespace Lansazo.AlphaBook.Dominio.DTO.AprovacaoEtapa
{
    /// <summary>
    /// Postagem que conclui uma etapa da linha do tempo e aguarda aprovação (J25), com a data de
    /// conclusão proposta (a retroativa da postagem ou a da publicação) e as datas da etapa.
    /// </summary>
    public class EtapaPendenteAprovacaoDto
    {
        public long PostagemId { get; set; }
        public long ProjetoId { get; set; }
        public string NomeProjeto { get; set; }
        public long EtapaId { get; set; }
        public string EtapaNome { get; set; }
        public string NomeUsuario { get; set; }
        public DateTime DataPublicacao { get; set; }
        public DateTime DataConclusao { get; set; }
        public DateTime? DataBaseline { get; set; }
        public DateTime? DataPrevisao { get; set; }
    }
}
