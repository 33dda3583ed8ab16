using System.Collections.Generic;
using System.ServiceModel;
using Lansazo.AlphaBook.Dominio.DTO;

namespace Lansazo.AlphaBook.Servicos.Contratos
{
    /// <summary>
    /// Migração da biblioteca de documentos para o banco (J43): as fotos de perfil dos usuários.
    /// </summary>
    public partial interface IServicoUsuario
    {
        [OperationContract]
        IEnumerable<UsuarioDto> ListarUsuariosPorIndexMigracao(int inicial, int final);
    }
}
