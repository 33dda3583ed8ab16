using System.ServiceModel;
using Lansazo.AlphaBook.Dominio.DTO;

namespace Lansazo.AlphaBook.Servicos.Contratos
{
    [ServiceContract]
    public interface IServicoUsuario
    {
        [OperationContract]
        AcessoSistema ValidarAcessoAoSistema(string login);

        [OperationContract]
        bool UsuarioPossuiPermissao(int usuarioId, Secao secao, Funcionalidade funcionalidade, Acao acao, long? idProjeto = null, int? idCompromisso = null,
                                    long? idProtocolo = null, long? idPost = null, long? idContato = null, long? idArquivo = null);
    }
}
