/*
 * Holds a contact's ratings and sums them up for display. There is a count for each grade from 0
 * to 4, and TiposNota pairs each grade with its label, from "Péssimo" at 0 to "Excelente" at 4.
 * The average is read from the DTOs rather than computed.
 */
using System.Collections.Generic;
using System.Linq;
using Lansazo.AlphaBook.Dominio.DTO;

namespace Lansazo.AlphaBook.Models.Home
{
    public class AvaliacaoContatoModel
    {
        public long? ProjetoId { get; set; }

        public long? ContatoId { get; set; }
        
        public AvaliacaoContatoModel()
        {
            Avaliacoes = new List<AvaliacaoContatoDto>();
        }

        public IEnumerable<AvaliacaoContatoDto> Avaliacoes { get; set; }

        public decimal? MediaAvaliacao
        {
            // The average is read from the first rating, so every DTO is expected to carry the
            // same MediaAvaliacao. A null or empty list gives null.
            get { return Avaliacoes == null || !Avaliacoes.Any() ? null : Avaliacoes.First().MediaAvaliacao; }
        }

        public AvaliacaoContatoDto MinhaAvaliacao { get; set; }

        public int NotasExcelente
        {
            // Each count re-enumerates Avaliacoes, and all of them throw if it is null, which
            // CriarModel allows when given null.
            get { return Avaliacoes.Count(x => x.Nota == 4); }
        }

        public int NotasBom
        {
            get { return Avaliacoes.Count(x => x.Nota == 3); }
        }

        public int NotasNeutro
        {
            get { return Avaliacoes.Count(x => x.Nota == 2); }
        }

        public int NotasRuim
        {
            get { return Avaliacoes.Count(x => x.Nota == 1); }
        }

        public int NotasPessimo
        {
            get { return Avaliacoes.Count(x => x.Nota == 0); }
        }

        public List<TipoNota> TiposNota { get; set; }

        /// <summary>
        /// MinhaAvaliacao is never null: a missing one becomes an empty AvaliacaoContatoDto, so the
        /// view can bind to it.
        /// </summary>
        public static AvaliacaoContatoModel CriarModel(IEnumerable<AvaliacaoContatoDto> avaliacoes, AvaliacaoContatoDto minhaAvaliacao = null, long? projetoId = null, long? contatoId = null)
        {
            return new AvaliacaoContatoModel
            {
                ProjetoId = projetoId,
                ContatoId = contatoId,
                Avaliacoes = avaliacoes,
                MinhaAvaliacao = minhaAvaliacao ?? new AvaliacaoContatoDto(),
                TiposNota = new List<TipoNota>
                {
                    new TipoNota{Valor = 0, Texto = "Péssimo" },
                    new TipoNota{Valor = 1, Texto = "Ruim" },
                    new TipoNota{Valor = 2, Texto = "Neutro" },
                    new TipoNota{Valor = 3, Texto = "Bom" },
                    new TipoNota{Valor = 4, Texto = "Excelente" }
                }
            };           
        }
    }

    public class TipoNota
    {
        public int Valor { get; set; }

        public string Texto { get; set; }
    }

    
}
