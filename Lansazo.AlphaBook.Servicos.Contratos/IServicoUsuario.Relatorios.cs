using System.Collections.Generic;
using System.ServiceModel;
using Lansazo.AlphaBook.Dominio;

namespace Lansazo.AlphaBook.Servicos.Contratos
{
    /// <summary>
    /// A hierarquia de usuários do departamento, para os filtros dos relatórios (J48-J50).
    /// </summary>
    public partial interface IServicoUsuario
    {
        [OperationContract]
        IEnumerable<HierarquiaUsuario> ListarHierarquiaUsuarios(long departamentoId);
    }
}
