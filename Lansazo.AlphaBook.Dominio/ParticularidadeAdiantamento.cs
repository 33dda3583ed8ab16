using System;

namespace Lansazo.AlphaBook.Dominio
{
    /// <summary>
    /// Adiantamento previsto no contrato do projeto (J18): quando, quanto e a sua particularidade.
    /// </summary>
    public class ParticularidadeAdiantamento
    {
        public long Id { get; set; }
        public DateTime? Data { get; set; }
        public decimal? Valor { get; set; }
        public string Descricao { get; set; }
    }
}
