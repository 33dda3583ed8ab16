namespace Lansazo.AlphaBook.Dominio.DTO.Projeto
{
    /// <summary>
    /// Um vértice do polígono do terreno.
    /// </summary>
    public class CoordenadaTerreno
    {
        public decimal Latitude { get; set; }
        public decimal Longitude { get; set; }
        public int Ordem { get; set; }
    }
}
