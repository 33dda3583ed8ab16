namespace Lansazo.AlphaBook.Dominio.DTO.PlanilhasBI
{
    /// <summary>
    /// Linha da planilha 6 (BancoEmissor) das cargas manuais.
    /// </summary>
    public class BancoEmissorDTO : LinhaPlanilha
    {
        public string Divisao { get; set; }
        public string Banco { get; set; }
        public string Dono { get; set; }
    }
}
