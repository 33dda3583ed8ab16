using System.Collections.Generic;
using Lansazo.AlphaBook.Dominio.DTO.Projeto;

namespace Lansazo.AlphaBook.Dominio.DTO
{
    /// <summary>
    /// Projeto como o carrossel e o cabeçalho o mostram.
    /// </summary>
    public class ProjetoDto
    {
        public long Id { get; set; }
        public string Nome { get; set; }
        public string Codigo { get; set; }
        public string NomeStatus { get; set; }
        public string Cidade { get; set; }
        public string UfId { get; set; }
        public int UsuarioResponsavelId { get; set; }
        public string NomeResponsavel { get; set; }
        public int Seguidores { get; set; }
        public bool Favorito { get; set; }
        public bool PossuiProjetosFilhos { get; set; }
        public IEnumerable<FaseProjetoDto> ProjetosFilhos { get; set; }

        /// <summary>
        /// Entre os projetos de uma postagem: o principal, e se o usuário pode tirá-lo da postagem.
        /// </summary>
        public bool Principal { get; set; }
        public bool PodeDesassociar { get; set; }

        /// <summary>
        /// No mapa: a sigla do estado, se o terreno tem polígono (Localizacao), o ofertante (o
        /// contato principal) e a área total.
        /// </summary>
        public string Estado { get; set; }
        public bool Localizacao { get; set; }
        public string NomeOfertante { get; set; }
        public decimal? AreaTotal { get; set; }
    }
}
