using System.Collections.Generic;
using Lansazo.AlphaBook.Dominio;

namespace Lansazo.AlphaBook.Models.Home
{
    /// <summary>
    /// Classe de modelo para um Uso individual
    /// </summary>
    public class DadosFinanceirosUsoModel
    {
        /// <summary>
        /// Wraps one financial use so the view can render it repeatedly, each copy told apart by
        /// Indice.
        /// </summary>
        public DadosFinanceirosUso DadosFinanceirosUso { get; set; }
        public int Indice { get; set; }
        public bool PermiteEdicaoCampos { get; set; }
        public IEnumerable<Uso> Usos { get; set; }
        
        /// <summary>
        /// Popula o modelo de Uso individual
        /// </summary>
        /// <param name="dados">Valores do DadosFinanceirosUso a serem travestidos na view</param>
        /// <param name="indice">Índice do Uso (utilizado puramente para manipulação dos ids na view)</param>
        /// <param name="permiteEdicaoCampos">Indica se pode realizar edição nos campos Valor Venda e Ticket Médio</param>
        /// <param name="usos">Combo de usos</param>
        /// <returns>Instância de DadosFinanceirosUsoModel</returns>
        public static DadosFinanceirosUsoModel CriarModel(DadosFinanceirosUso dados, int indice, bool permiteEdicaoCampos, IEnumerable<Uso> usos)
        {
            return new DadosFinanceirosUsoModel
            {
                DadosFinanceirosUso = dados,
                Indice = indice,
                PermiteEdicaoCampos = permiteEdicaoCampos,
                Usos = usos,
            };
        }

        /// <summary>
        /// Popula o modelo de Uso individual
        /// </summary>
        /// <param name="indice">Índice do Uso (utilizado puramente para manipulação dos ids na view)</param>
        /// <param name="permiteEdicaoCampos">Indica se pode realizar edição nos campos Valor Venda e Ticket Médio</param>
        /// <param name="usos">Combo de usos</param>
        /// <returns>Instância de DadosFinanceirosUsoModel</returns>
        public static DadosFinanceirosUsoModel CriarModel(int indice, bool permiteEdicaoCampos, IEnumerable<Uso> usos)
        {
            // Used for adding a new, blank use row; the index still has to be unique among the
            // rows on the page.
            return CriarModel(new DadosFinanceirosUso(), indice, permiteEdicaoCampos, usos);
        }
    }
}
