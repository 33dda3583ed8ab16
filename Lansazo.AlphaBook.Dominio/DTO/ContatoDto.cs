namespace Lansazo.AlphaBook.Dominio.DTO
{
    public class ContatoDto
    {
        public long Id { get; set; }
        public string Nome { get; set; }
        public string Categoria { get; set; }
        public string Cidade { get; set; }

        /// <summary>
        /// Contato principal do projeto da pesquisa.
        /// </summary>
        public bool Principal { get; set; }
    }
}
