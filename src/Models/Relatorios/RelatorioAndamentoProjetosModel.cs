/*
 * Holds progress-report data with no logic: rows per project, the stages offered as filters, an
 * optional stage filter id and the department id.
 */
using System.Collections.Generic;
using Lansazo.AlphaBook.Dominio;
using Lansazo.AlphaBook.Dominio.DTO.Relatorio.AndamentoProjetos;

namespace Lansazo.AlphaBook.Models.Relatorios
{
    public class RelatorioAndamentoProjetosModel
    {
        public IEnumerable<ItemRelatorioAndamentoProjetos> ItensRelatorioAndamentoProjetos { get; set; }
        public IEnumerable<Etapa> Etapas { get; set; }
        public long? FiltroEtapaId { get; set; }
        public long DepartamentoId { get; set; }
    }
}
