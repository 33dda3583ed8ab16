namespace Lansazo.AlphaBook.Dominio
{
    public class Arquivo
    {
        public long Id { get; set; }
        public string Nome { get; set; }
        public string NomeBiblioteca { get; set; }
        public byte[] Conteudo { get; set; }
        public System.DateTime DataCriacao { get; set; }
        public int UsuarioUpload { get; set; }
        public ClassificacaoTaxonomia ClassificacaoTaxonomia { get; set; }
    }
}
