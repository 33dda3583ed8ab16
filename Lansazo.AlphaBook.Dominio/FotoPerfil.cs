namespace Lansazo.AlphaBook.Dominio
{
    /// <summary>
    /// A foto de perfil que o usuário envia: um arquivo da biblioteca dada, guardado no banco.
    /// </summary>
    public class FotoPerfil : Arquivo
    {
        public static FotoPerfil CriarFotoPerfil(string nome, string nomeBiblioteca, byte[] conteudo, int usuarioId)
        {
            return new FotoPerfil
            {
                Nome = System.IO.Path.GetFileName(nome),
                NomeBiblioteca = nomeBiblioteca,
                Conteudo = conteudo,
                DataCriacao = System.DateTime.Now,
                UsuarioUpload = usuarioId
            };
        }
    }
}
