/*
 * Holds a project's land: address, a main and a secondary city, registry entries, total and
 * polygon areas, and the polygon's coordinates.
 */
using System.Collections.Generic;
using Lansazo.AlphaBook.Dominio.DTO.Projeto;
using Lansazo.AlphaBook.Dominio.Localizacao;

namespace Lansazo.AlphaBook.Dominio
{
    /// <summary>
    /// Terreno de um projeto: endereço, cidades, matrículas, áreas e o polígono.
    /// </summary>
    public class DadosTerreno
    {
        public long Id { get; set; }
        public string Cep { get; set; }
        public string Logradouro { get; set; }
        /// <summary>
        /// Numero, MatriculaUnificada and both areas are nullable, so an unfilled value stays null
        /// instead of zero.
        /// </summary>
        public int? Numero { get; set; }
        public string Complemento { get; set; }
        public string Bairro { get; set; }
        public Cidade Cidade { get; set; }
        public Cidade CidadeSecundaria { get; set; }
        public int? MatriculaUnificada { get; set; }
        public decimal? AreaTotal { get; set; }
        public decimal? AreaPoligono { get; set; }
        public Matricula[] Matriculas { get; set; }
        public List<CoordenadaTerreno> CoordenadaTerreno { get; set; }
    }
}
