using System.Collections.Generic;
using Lansazo.AlphaBook.Dominio.DTO;

namespace Lansazo.AlphaBook.Servicos
{
    /// <summary>
    /// Migração da biblioteca de documentos para o banco (J43): os arquivos enviados por e-mail.
    /// </summary>
    public partial class ServicoEmail
    {
        public IEnumerable<LinkEmailDto> ListarLinkEmailPorIndexMigracao(int inicial, int final)
        {
            return ListarPorIndex<LinkEmailDto>(
                "select e.id, e.nome, e.referencia, e.arquivo_stream_id as IdStream from email_arquivo e", "id", inicial, final);
        }

        public ImageStreamFileMigracaoDto SalvarImagemLinkEmailMigracao(ImageStreamFileMigracaoDto imagem, long idRegistro)
        {
            return GravarArquivoMigracao(imagem, "update email_arquivo set arquivo_stream_id = @id where id = @idRegistro", idRegistro);
        }
    }
}
