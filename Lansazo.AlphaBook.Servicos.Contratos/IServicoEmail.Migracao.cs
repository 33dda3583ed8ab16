using System.Collections.Generic;
using System.ServiceModel;
using Lansazo.AlphaBook.Dominio.DTO;

namespace Lansazo.AlphaBook.Servicos.Contratos
{
    /// <summary>
    /// Migração da biblioteca de documentos para o banco (J43): os arquivos enviados por e-mail.
    /// </summary>
    public partial interface IServicoEmail
    {
        [OperationContract]
        IEnumerable<LinkEmailDto> ListarLinkEmailPorIndexMigracao(int inicial, int final);

        [OperationContract]
        ImageStreamFileMigracaoDto SalvarImagemLinkEmailMigracao(ImageStreamFileMigracaoDto imagem, long idRegistro);
    }
}
