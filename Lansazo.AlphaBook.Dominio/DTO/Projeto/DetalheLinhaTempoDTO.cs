using System.Collections.Generic;

namespace Lansazo.AlphaBook.Dominio.DTO.Projeto
{
    /// <summary>
    /// Detalhe de uma etapa da linha do tempo com as suas postagens (J22).
    /// </summary>
    public class DetalheLinhaTempoDTO
    {
        public long ProjetoId { get; set; }
        public long? EtapaId { get; set; }
        public int UsuarioId { get; set; }
        public long DepartamentoId { get; set; }
        public string Termo { get; set; }
        public string ProjetoNome { get; set; }
        public string EtapaNome { get; set; }
        public IEnumerable<PostagemDto> Posts { get; set; }
    }
}
