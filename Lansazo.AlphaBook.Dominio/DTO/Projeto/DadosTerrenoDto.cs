namespace Lansazo.AlphaBook.Dominio.DTO.Projeto
{
    public class DadosTerrenoDto
    {
        public long Id { get; set; }
        public long ProjetoId { get; set; }
        public string Cep { get; set; }
        public string Logradouro { get; set; }
        public int? Numero { get; set; }
        public string Complemento { get; set; }
        public string Bairro { get; set; }
        public string EstadoId { get; set; }
        public string Estado { get; set; }
        public int? CidadeId { get; set; }
        public string Cidade { get; set; }
        public string EstadoSecundarioId { get; set; }
        public string EstadoSecundario { get; set; }
        public int? CidadeSecundariaId { get; set; }
        public string CidadeSecundaria { get; set; }
        public int? MatriculaUnificada { get; set; }
        public decimal? AreaTotal { get; set; }
        public decimal? AreaPoligono { get; set; }
        public Matricula[] Matriculas { get; set; }
        public bool PermitidoAlteracao { get; set; }

        /// <summary>
        /// O código e o nome do projeto (o nome do KML exportado) e a cor do polígono no mapa (a do
        /// status do projeto).
        /// </summary>
        public string ProjetoCodigo { get; set; }
        public string ProjetoNome { get; set; }
        public string CorPoligono { get; set; }
    }
}
