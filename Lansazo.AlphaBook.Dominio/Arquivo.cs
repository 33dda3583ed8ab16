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

        /// <summary>
        /// Classificação (e, por ela, a taxonomia) do documento ou template.
        /// </summary>
        public ClassificacaoTaxonomia ClassificacaoTaxonomia { get; set; }

        /// <summary>
        /// Postagem de que o arquivo é anexo (Id null: um template, sem postagem).
        /// </summary>
        public Postagem Post { get; set; }
        public string Observacao { get; set; }

        /// <summary>
        /// Arquivo enviado agora por um usuário, para a biblioteca dada.
        /// </summary>
        public static Arquivo CriarNovoArquivo(string nome, string nomeBiblioteca, byte[] conteudo, int usuarioUpload)
        {
            return new Arquivo
            {
                Nome = nome,
                NomeBiblioteca = nomeBiblioteca,
                Conteudo = conteudo,
                DataCriacao = System.DateTime.Now,
                UsuarioUpload = usuarioUpload
            };
        }
    }
}
