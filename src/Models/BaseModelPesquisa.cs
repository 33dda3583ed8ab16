/*
 * Holds search paging and sorting input: the page number is required, while sort order, type and
 * page size are optional.
 */
namespace Lansazo.AlphaBook.Models
{
    public class BaseModelPesquisa
    {
        public int? ordenacao { get; set; }
        public int? tipo { get; set; }
        public int pagina { get; set; }
        public int? tamanhoPagina { get; set; }
    }
}
