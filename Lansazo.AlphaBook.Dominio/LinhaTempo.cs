using System.Collections.Generic;

namespace Lansazo.AlphaBook.Dominio
{
    /// <summary>
    /// Linha do tempo do projeto: as etapas com baseline e previsões (J22).
    /// </summary>
    public class LinhaTempo
    {
        public IEnumerable<EtapaLinhaTempo> EtapasLinhaTempo { get; set; }
        public DadosProjeto Projeto { get; set; }
    }
}
