/*
 * A project phase as listed on screen, which CriarDominio turns into a DadosProjeto that points to
 * its parent and responsible user by id only.
 */
using System;

namespace Lansazo.AlphaBook.Dominio.DTO.Projeto
{
    /// <summary>
    /// Fase de um projeto: um projeto filho, com o seu responsável.
    /// </summary>
    public class FaseProjetoDto
    {
        public long Id { get; set; }
        public long ProjetoPaiId { get; set; }
        public string Nome { get; set; }
        public string Codigo { get; set; }
        public int? UsuarioResponsavelId { get; set; }
        public string NomeResponsavel { get; set; }
        public string NomeStatus { get; set; }
        public DateTime DataCadastro { get; set; }

        public DadosProjeto CriarDominio()
        {
            // NomeResponsavel, NomeStatus and DataCadastro are not copied. The parent is a stub
            // carrying only ProjetoPaiId.
            return new DadosProjeto
            {
                Id = Id,
                Nome = Nome,
                Codigo = Codigo,
                ProjetoPai = new DadosProjeto { Id = ProjetoPaiId },
                UsuarioResponsavel = UsuarioResponsavelId.HasValue ? new Usuario { Id = UsuarioResponsavelId } : null
            };
        }
    }
}
