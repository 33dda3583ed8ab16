using System.ServiceModel;
using Lansazo.AlphaBook.Dominio;

namespace Lansazo.AlphaBook.Servicos.Contratos
{
    /// <summary>
    /// A foto de perfil do usuário (J06).
    /// </summary>
    public partial interface IServicoArquivo
    {
        [OperationContract]
        void IncluirFotoPerfil(FotoPerfil fotoPerfil);
    }
}
