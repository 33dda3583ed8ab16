namespace Lansazo.AlphaBook.Dominio.DTO.PlanilhasBI
{
    /// <summary>
    /// Linha da planilha 9 (CpfCnpj) das cargas manuais.
    /// </summary>
    public class CpfCnpjDTO : LinhaPlanilha
    {
        public int CodigoClienteKNA { get; set; }
        public string CpfCnpjKNA { get; set; }
        public string NomeCliente { get; set; }
    }
}
