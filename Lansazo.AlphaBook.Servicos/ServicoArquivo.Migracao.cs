using System.Collections.Generic;
using System.IO;
using Dapper;
using Lansazo.AlphaBook.Dominio.DTO;

namespace Lansazo.AlphaBook.Servicos
{
    /// <summary>
    /// Migração da biblioteca de documentos para o banco (J43): os arquivos e as fotos de perfil
    /// que têm só a referência na biblioteca passam a ter o conteúdo em arquivo_stream.
    /// </summary>
    public partial class ServicoArquivo
    {
        public IEnumerable<ArquivoDto> ListarArquivosPorIndexMigracao(int inicial, int final)
        {
            return ListarPorIndex<ArquivoDto>(SelectArquivoDto, "IdArquivo", inicial, final);
        }

        /// <summary>
        /// O arquivo da biblioteca (PastaBiblioteca) com essa referência (o caminho dele na
        /// biblioteca); null se a biblioteca não o tem.
        /// </summary>
        public Stream ObterArquivo(string referencia)
        {
            var caminho = Path.Combine(PastaBiblioteca, referencia.TrimStart('/'));

            return File.Exists(caminho) ? new MemoryStream(File.ReadAllBytes(caminho)) : null;
        }

        public ImageStreamFileMigracaoDto SalvarArquivosStreamMigracao(ImageStreamFileMigracaoDto imagem, long idRegistro)
        {
            return GravarArquivoMigracao(imagem, "update arquivo set arquivo_stream_id = @id where id = @idRegistro", idRegistro);
        }

        public ImageStreamFileMigracaoDto SalvarImagemUsuarioStreamMigracao(ImageStreamFileMigracaoDto imagem, long idUsuario)
        {
            return GravarArquivoMigracao(imagem, "update usuario set foto_perfil_stream_id = @id where id = @idRegistro", idUsuario);
        }

        /// <summary>
        /// Os arquivos guardados no banco, do mais antigo ao mais novo (sem o conteúdo).
        /// </summary>
        public IEnumerable<ImageStreamFileMigracaoDto> ListarArquivosStreamMigracao(int inicial, int final)
        {
            return ListarPorIndex<ImageStreamFileMigracaoDto>(
                @"select id as ImagemId, nome_original as ImagemOriginalNome, extensao as ImagemExtensao, hash, tabela,
                         coalesce(usuario_id, 0) as IdUsuario, true as SaveResult, data_criacao
                    from arquivo_stream", "data_criacao, x.ImagemId", inicial, final);
        }

        public int ContarArquivosStreamMigracao()
        {
            return Conexao.ExecuteScalar<int>("select count(*) from arquivo_stream");
        }
    }
}
