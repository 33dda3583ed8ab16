using System.ServiceModel;
using Lansazo.AlphaBook.Dominio.DTO.Localizacao;

namespace Lansazo.AlphaBook.Servicos.Contratos
{
    /// <summary>
    /// A cidade pelo id ou pelo nome (cidade base do usuário e consulta de CEP: J04, J05).
    /// </summary>
    public partial interface IServicoLocalizacao
    {
        [OperationContract]
        CidadeDto ObterCidadeId(int cidadeId);

        [OperationContract]
        CidadeDto ObterCidade(string nome);
    }
}
