using System.ServiceModel;

namespace Lansazo.AlphaBook.Servicos.Contratos
{
    /// <summary>
    /// Página inicial: acesso ao projeto e a cidade do clima (J02, J03).
    /// </summary>
    public partial interface IServicoProjeto
    {
        [OperationContract]
        bool UsuarioPermissaoProjeto(long projetoId, int usuarioId);

        [OperationContract]
        string ObterCidadeBaseUsuario(int usuarioId);
    }
}
