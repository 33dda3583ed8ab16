using System.IO;
using Dapper;
using Lansazo.AlphaBook.Dominio;
using Lansazo.AlphaBook.Dominio.DTO;
using Lansazo.AlphaBook.Dominio.Mensagens;

namespace Lansazo.AlphaBook.Servicos
{
    /// <summary>
    /// A foto de perfil do usuário (J06).
    /// </summary>
    public partial class ServicoArquivo
    {
        /// <summary>
        /// Guarda a foto no banco (arquivo_stream) e a põe no usuário que a enviou, com o nome do
        /// arquivo e a referência na biblioteca (biblioteca/nome).
        /// </summary>
        public void IncluirFotoPerfil(FotoPerfil fotoPerfil)
        {
            Validar(new[]
            {
                fotoPerfil.Conteudo == null || fotoPerfil.Conteudo.Length == 0 || string.IsNullOrEmpty(fotoPerfil.Nome)
                    ? string.Format(Comum.DeveSerSelecionado, "Arquivo") : null
            });

            using (var transacao = Conexao.BeginTransaction())
            {
                var id = GravarArquivoStream(new ImageStreamFileMigracaoDto
                {
                    ImagemOriginalNome = fotoPerfil.Nome,
                    ImagemExtensao = Path.GetExtension(fotoPerfil.Nome).ToLowerInvariant(),
                    ArquivoBytes = fotoPerfil.Conteudo,
                    Tabela = "usuario",
                    IdUsuario = fotoPerfil.UsuarioUpload
                }, transacao);

                Conexao.Execute(
                    @"update usuario set foto_perfil_stream_id = @id, foto_perfil_original = @Nome, foto_perfil_referencia = @referencia
                       where id = @UsuarioUpload",
                    new { id, fotoPerfil.Nome, referencia = fotoPerfil.NomeBiblioteca + "/" + fotoPerfil.Nome, fotoPerfil.UsuarioUpload }, transacao);

                transacao.Commit();
            }
        }
    }
}
