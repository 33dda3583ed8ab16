using System.Collections.Generic;
using System.ServiceModel;
using Lansazo.AlphaBook.Dominio.DTO;

namespace Lansazo.AlphaBook.Servicos.Contratos
{
    /// <summary>
    /// Migração da biblioteca de documentos para o banco (J43): as versões dos arquivos e o
    /// material de treinamento.
    /// </summary>
    public partial interface IServicoDocumento
    {
        [OperationContract]
        IEnumerable<HistoricoArquivoDto> ListarArquivosPorIndexMigracao(int inicial, int final);

        [OperationContract]
        IEnumerable<MaterialTreinamentoDto> ListarMaterialTreinamentoPorIndexMigracao(int inicial, int final);

        [OperationContract]
        ImageStreamFileMigracaoDto SalvarHistoricoArquivoStreamMigracao(ImageStreamFileMigracaoDto imagem, long idRegistro);

        [OperationContract]
        ImageStreamFileMigracaoDto SalvarImagemMaterialTreinamentoMigracao(ImageStreamFileMigracaoDto imagem, long idRegistro);
    }
}
