namespace Lansazo.AlphaBook.Dominio.DTO.Relatorio.AndamentoProjetos
{
    /// <summary>
    /// Filtros do relatório de andamento dos projetos (J50); nulos ou vazios não filtram. EtapaId
    /// escolhe os projetos cuja etapa atual é essa e só ela entre as colunas.
    /// </summary>
    public class FiltroRelatorioAndamentoProjetos
    {
        public long DepartamentoId { get; set; }
        public string[] Estados { get; set; }
        public string Cidade { get; set; }
        public string[] IdStatus { get; set; }
        public string[] Usuarios { get; set; }
        public int? ProdutoId { get; set; }
        public long? EtapaId { get; set; }
        public int Ordenacao { get; set; }
        public int Tipo { get; set; }
        public int Pagina { get; set; }
        public int? TamanhoPagina { get; set; }
    }
}
