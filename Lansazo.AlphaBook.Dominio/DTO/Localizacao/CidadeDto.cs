using Lansazo.AlphaBook.Dominio.DTO.InteligenciaMercado;

namespace Lansazo.AlphaBook.Dominio.DTO.Localizacao
{
    /// <summary>
    /// Cidade no mapa, com a posição e os parâmetros de mercado dela (a janela de inteligência de
    /// mercado).
    /// </summary>
    public class CidadeDto : ParametroMercadoDTO
    {
        public int Id { get; set; }
        public decimal? Latitude { get; set; }
        public decimal? Longitude { get; set; }
    }
}
