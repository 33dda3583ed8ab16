/*
 * Carries a taxonomy as the screen edits it and turns it into the domain Taxonomia with
 * CriarDominio, which copies neither NomeTaxonomiaPai nor the Departamentos list.
 */
using System.Collections.Generic;
using System.Linq;

namespace Lansazo.AlphaBook.Dominio.DTO
{
    public class TaxonomiaDto
    {
        public long Id { get; set; }
        public string Nome { get; set; }
        public long? TaxonomiaPaiId { get; set; }
        public string NomeTaxonomiaPai { get; set; }
        public bool Template { get; set; }
        /// <summary>
        /// Only these ids reach the domain: null gives an empty list, and {2, 5} gives two
        /// Departamento objects with only Id set.
        /// </summary>
        public long[] DepartamentosIds { get; set; }
        public IEnumerable<Departamento> Departamentos { get; set; }

        public Taxonomia CriarDominio()
        {
            return new Taxonomia
            {
                Id = Id,
                Nome = Nome,
                TaxonomiaPaiId = TaxonomiaPaiId,
                Template = Template,
                Departamentos = (DepartamentosIds ?? new long[0]).Select(id => new Departamento { Id = id }).ToList()
            };
        }
    }
}
