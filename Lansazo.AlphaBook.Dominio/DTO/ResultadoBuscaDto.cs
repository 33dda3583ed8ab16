using System.Collections.Generic;

namespace Lansazo.AlphaBook.Dominio.DTO
{
    /// <summary>
    /// Resultado da busca geral (J35): os ids das postagens encontradas (separados por vírgula,
    /// para a lista paginada), os projetos e os contatos.
    /// </summary>
    public class ResultadoBuscaDto
    {
        public string Termo { get; set; }
        public string IdsPostagens { get; set; }
        public int QuantidadePostagens { get; set; }
        public IEnumerable<ProjetoDto> Projetos { get; set; }
        public IEnumerable<ContatoDto> Contatos { get; set; }
    }
}
