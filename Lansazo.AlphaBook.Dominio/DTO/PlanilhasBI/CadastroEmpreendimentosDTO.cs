/*
 * One row of the development registry spreadsheet: division, name, region, type, commercial
 * cluster, launch and delivery dates, delivery flag and notes.
 */
using System;

namespace Lansazo.AlphaBook.Dominio.DTO.PlanilhasBI
{
    /// <summary>
    /// Linha da planilha 7 (CadastroEmpreendimentos) das cargas manuais.
    /// </summary>
    public class CadastroEmpreendimentosDTO : LinhaPlanilha
    {
        public string Divisao { get; set; }
        public string Empreendimento { get; set; }
        public string Regiao { get; set; }
        public string Tipo { get; set; }
        public string ClusterComercial { get; set; }
        public DateTime DataLancamento { get; set; }
        public DateTime DataEntrega { get; set; }
        /// <summary>
        /// Entregue is a string rather than a bool, so this type accepts any text value.
        /// </summary>
        public string Entregue { get; set; }
        public string Anotacoes { get; set; }
    }
}
