using System.Collections.Generic;

namespace Lansazo.AlphaBook.Dominio.DTO.Relatorio.AndamentoProjetos
{
    /// <summary>
    /// Um projeto no relatório de andamento (J50) com as etapas da sua linha do tempo.
    /// </summary>
    public class ItemRelatorioAndamentoProjetos
    {
        public ProjetoRelatorioDto Projeto { get; set; }
        public IEnumerable<EtapaLinhaTempo> Etapas { get; set; }
    }
}
