namespace Lansazo.AlphaBook.Dominio.DTO
{
    /// <summary>
    /// Endereço da consulta por CEP: o CEP em duas partes (cinco e três dígitos) e o endereço achado.
    /// </summary>
    public class EnderecoDto
    {
        public string noCep { get; set; }
        public string noCepComplemento { get; set; }
        public string Logradouro { get; set; }
        public string Bairro { get; set; }
        public string Cidade { get; set; }
        public int CidadeId { get; set; }
        public string UF { get; set; }
    }
}
