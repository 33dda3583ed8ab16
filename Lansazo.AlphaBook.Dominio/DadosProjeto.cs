using System;

namespace Lansazo.AlphaBook.Dominio
{
    /// <summary>
    /// Projeto (terreno/empreendimento). Uma fase é um projeto com ProjetoPai.
    /// </summary>
    public class DadosProjeto
    {
        public long Id { get; set; }
        public string Nome { get; set; }
        public string Codigo { get; set; }
        public StatusProjeto Status { get; set; }
        public Produto Produto { get; set; }
        public Usuario UsuarioResponsavel { get; set; }
        public Departamento Departamento { get; set; }
        public DadosProjeto ProjetoPai { get; set; }
        public DateTime DataCadastro { get; set; }

        /// <summary>
        /// Projeto principal entre os de uma postagem.
        /// </summary>
        public bool Principal { get; set; }

        /// <summary>
        /// Biblioteca dos documentos do projeto (PRJ e o id).
        /// </summary>
        public string NomeBiblioteca
        {
            get { return "PRJ" + Id; }
        }
    }
}
