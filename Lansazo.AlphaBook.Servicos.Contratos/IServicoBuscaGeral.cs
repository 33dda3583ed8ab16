/*
 * Buscar returns one combined result DTO for a term, scoped by user and department; ListarPosts
 * pages posts picked by a string of ids.
 */
using System.Collections.Generic;
using System.ServiceModel;
using Lansazo.AlphaBook.Dominio.DTO;
using Lansazo.AlphaBook.Dominio.DTO.Projeto;

namespace Lansazo.AlphaBook.Servicos.Contratos
{
    /// <summary>
    /// Busca geral (J35): postagens, projetos e contatos.
    /// </summary>
    [ServiceContract]
    public interface IServicoBuscaGeral
    {
        [OperationContract]
        ResultadoBuscaDto Buscar(string termo, int usuarioId, long departamentoId);

        [OperationContract]
        IEnumerable<PostagemDto> ListarPosts(string ids, int pagina, int usuarioId, int tamanhoPagina);
    }
}
