namespace Lansazo.AlphaBook.Dominio.DTO.PlanilhasBI
{
    /// <summary>
    /// Linha da planilha 4 (AF) das cargas manuais.
    /// </summary>
    public class AFDTO : LinhaPlanilhaCliente
    {
    }
}
