using Lansazo.AlphaBook.Dominio.DTO.Projeto;

namespace Lansazo.AlphaBook.Dominio.DTO.Localizacao
{
    /// <summary>
    /// Um vértice do polígono de um projeto no mapa, com o status e a cor do status do projeto.
    /// </summary>
    public class CoordenadaProjetoDto : CoordenadaTerreno
    {
        public long ProjetoId { get; set; }
        public long? StatusId { get; set; }
        public string Cor { get; set; }
    }
}
