using System.Collections.Generic;

namespace Lansazo.AlphaBook.Dominio
{
    /// <summary>
    /// Indicação de um projeto por um usuário a outros usuários.
    /// </summary>
    public class IndicacaoProjeto
    {
        public DadosProjeto Projeto { get; set; }
        public IEnumerable<Usuario> Usuarios { get; set; }
        public Usuario Usuario { get; set; }
    }
}
