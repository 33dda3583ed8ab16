/*
 * Holds a project's contract: an optional signing date, free-text particularities, and the
 * advances it foresees, each with its own date, amount and description.
 */
using System;
using System.Collections.Generic;

namespace Lansazo.AlphaBook.Dominio
{
    /// <summary>
    /// Informações do contrato do projeto (J18).
    /// </summary>
    public class InformacaoContrato
    {
        public long Id { get; set; }
        public DateTime? DataAssinatura { get; set; }
        public string Particularidades { get; set; }
        public List<ParticularidadeAdiantamento> Adiantamentos { get; set; }
    }
}
