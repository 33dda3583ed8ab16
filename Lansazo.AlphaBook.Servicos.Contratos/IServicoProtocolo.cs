using System.Collections.Generic;
using System.ServiceModel;
using Lansazo.AlphaBook.Dominio;
using Lansazo.AlphaBook.Dominio.DTO;

namespace Lansazo.AlphaBook.Servicos.Contratos
{
    [ServiceContract]
    public interface IServicoProtocolo
    {
        [OperationContract]
        IEnumerable<StatusProtocoloDto> ListarStatusProtocolo(int ordenacao, int tipo, int pagina, string termo);

        [OperationContract]
        StatusProtocoloDto ObterStatusProtocolo(long statusId);

        [OperationContract]
        void SalvarStatusProtocolo(StatusProtocolo status);

        [OperationContract]
        void ExcluirStatusProtocolo(StatusProtocolo status);
    }
}
