using System.Collections.Generic;
using System.ServiceModel;
using Lansazo.AlphaBook.Dominio;
using Lansazo.AlphaBook.Dominio.DTO;

namespace Lansazo.AlphaBook.Servicos.Contratos
{
    /// <summary>
    /// Os dados do próprio usuário (cidade base, contato associado) e as buscas de usuários (J04, J07, J08).
    /// </summary>
    public partial interface IServicoUsuario
    {
        [OperationContract]
        DadosGeraisUsuarioDto ObterDadosUsuario(int usuarioId);

        [OperationContract]
        void AtualizarCidadeBase(int usuarioId, CidadeBase cidadeBase);

        [OperationContract]
        void AssociarUsuarioContato(int usuarioId, long contatoId);

        [OperationContract]
        IEnumerable<UsuarioDto> ListarPorNomeCargo(int usuarioId, string termo);

        [OperationContract]
        IEnumerable<UsuarioDto> ListarPorEmail(string termo, long departamentoId);
    }
}
