/*
 * A city with its state (a UF whose Id is the acronym), optional latitude and longitude, and the
 * CidadeAlvo flag.
 */
namespace Lansazo.AlphaBook.Dominio.Localizacao
{
    public class Cidade
    {
        public int Id { get; set; }
        public string Nome { get; set; }
        public UF UF { get; set; }
        public decimal? Latitude { get; set; }
        public decimal? Longitude { get; set; }
        public bool CidadeAlvo { get; set; }
    }
}
