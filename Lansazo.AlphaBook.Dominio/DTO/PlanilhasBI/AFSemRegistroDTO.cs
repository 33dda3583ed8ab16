namespace Lansazo.AlphaBook.Dominio.DTO.PlanilhasBI
{
    /// <summary>
    /// Linha da planilha 5 (AFSemRegistro) das cargas manuais.
    /// </summary>
    public class AFSemRegistroDTO : LinhaPlanilhaCliente
    {
    }
}
