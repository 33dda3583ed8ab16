/*
 * Flat form of a taxonomy classification that carries the taxonomy and privacy names beside their
 * ids; CriarDominio maps it back to the domain type.
 */
namespace Lansazo.AlphaBook.Dominio.DTO
{
    public class ClassificacaoTaxonomiaDto
    {
        public long Id { get; set; }
        public string Nome { get; set; }
        public long IdTaxonomia { get; set; }
        public string NomeTaxonomia { get; set; }
        public long PrivacidadeId { get; set; }
        public string NomePrivacidade { get; set; }
        public string ParaQueServe { get; set; }
        public string PalavrasChave { get; set; }
        public bool Milestone { get; set; }

        public ClassificacaoTaxonomia CriarDominio()
        {
            // Only the privacy id carries over, cast from long to int. NomeTaxonomia and
            // NomePrivacidade are dropped.
            return new ClassificacaoTaxonomia
            {
                Id = Id,
                Nome = Nome,
                TaxonomiaId = IdTaxonomia,
                Privacidade = new Privacidade { Id = (int)PrivacidadeId },
                ParaQueServe = ParaQueServe,
                PalavrasChave = PalavrasChave,
                Milestone = Milestone
            };
        }
    }
}
