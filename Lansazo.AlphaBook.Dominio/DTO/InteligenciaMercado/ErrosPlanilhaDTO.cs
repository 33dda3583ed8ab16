/*
 * One spreadsheet error: the row where it occurred and its message.
 */
namespace Lansazo.AlphaBook.Dominio.DTO.InteligenciaMercado
{
    public class ErrosPlanilhaDTO
    {
        public int Linha { get; set; }
        public string Mensagem { get; set; }
    }
}
