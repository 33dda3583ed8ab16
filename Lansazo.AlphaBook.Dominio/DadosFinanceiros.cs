using System.Collections.Generic;

namespace Lansazo.AlphaBook.Dominio
{
    /// <summary>
    /// Dados financeiros do projeto, por uso do terreno (J21).
    /// </summary>
    public class DadosFinanceiros
    {
        public long IdProjeto { get; set; }
        public List<DadosFinanceirosUso> Usos { get; set; }
    }
}
