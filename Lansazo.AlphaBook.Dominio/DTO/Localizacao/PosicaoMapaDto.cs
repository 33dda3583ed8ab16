namespace Lansazo.AlphaBook.Dominio.DTO.Localizacao
{
    /// <summary>
    /// Um marcador do mapa (contato ou postagem). O Id é a posição, "latitude|longitude", que as
    /// janelas de detalhe usam para achar tudo o que está nela.
    /// </summary>
    public class PosicaoMapaDto
    {
        public string Id { get; set; }
        public string Nome { get; set; }
        public decimal Latitude { get; set; }
        public decimal Longitude { get; set; }
        public long PostagemId { get; set; }
        public long ProjetoId { get; set; }

        /// <summary>
        /// Se o usuário pode mudar a postagem de lugar (o administrador e o autor).
        /// </summary>
        public bool PodeMover { get; set; }
    }
}
