using System.Collections.Generic;
using System.ServiceModel;
using Lansazo.AlphaBook.Dominio.DTO;

namespace Lansazo.AlphaBook.Servicos.Contratos
{
    /// <summary>
    /// O contato associado ao usuário: os telefones dele e os contatos que se podem associar (J04, J07).
    /// </summary>
    public partial interface IServicoContato
    {
        [OperationContract]
        IEnumerable<TelefoneDTO> ListarTelefonesPorContato(long contatoId);

        [OperationContract]
        IEnumerable<ContatoDto> ListarTodosContatos(int usuarioId, string termo, int pagina);
    }
}
