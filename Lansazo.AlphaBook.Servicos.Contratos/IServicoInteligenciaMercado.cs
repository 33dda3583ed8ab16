using System.ServiceModel;
using Lansazo.AlphaBook.Dominio.DTO;

namespace Lansazo.AlphaBook.Servicos.Contratos
{
    [ServiceContract]
    public interface IServicoInteligenciaMercado
    {
        [OperationContract]
        DadosCidadeDto ObterDadosCidadePorProjeto(long projetoId);
    }
}
