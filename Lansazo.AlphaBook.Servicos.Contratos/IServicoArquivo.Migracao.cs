using System.Collections.Generic;
using System.IO;
using System.ServiceModel;
using Lansazo.AlphaBook.Dominio.DTO;

namespace Lansazo.AlphaBook.Servicos.Contratos
{
    /// <summary>
    /// Migração da biblioteca de documentos para o banco (J43): os arquivos e as fotos de perfil,
    /// o arquivo da biblioteca pela referência e os arquivos guardados no banco.
    /// </summary>
    public partial interface IServicoArquivo
    {
        [OperationContract]
        IEnumerable<ArquivoDto> ListarArquivosPorIndexMigracao(int inicial, int final);

        [OperationContract]
        Stream ObterArquivo(string referencia);

        [OperationContract]
        ImageStreamFileMigracaoDto SalvarArquivosStreamMigracao(ImageStreamFileMigracaoDto imagem, long idRegistro);

        [OperationContract]
        ImageStreamFileMigracaoDto SalvarImagemUsuarioStreamMigracao(ImageStreamFileMigracaoDto imagem, long idUsuario);

        [OperationContract]
        IEnumerable<ImageStreamFileMigracaoDto> ListarArquivosStreamMigracao(int inicial, int final);

        [OperationContract]
        int ContarArquivosStreamMigracao();
    }
}
