/*
 * Adds to the project service two operations tied to one post: a paged, filtered list of projects
 * for a postagemId, and the int ids of responsible users for a project and post pair, both taking
 * the caller's usuarioId.
 */
using System.Collections.Generic;
using System.ServiceModel;
using Lansazo.AlphaBook.Dominio.DTO;

namespace Lansazo.AlphaBook.Servicos.Contratos
{
    /// <summary>
    /// Projetos que se associam a uma postagem (J33).
    /// </summary>
    public partial interface IServicoProjeto
    {
        [OperationContract]
        IEnumerable<ProjetoDto> ListarProjetosDisponiveis(int usuarioId, int ordenacao, int tipo, int pagina, long postagemId, long? cidadeId, string estados, string status, string nome, string associados);

        [OperationContract]
        IEnumerable<int> ObterIdsResponsaveisDesassociarProjetoPost(long projetoId, long postagemId, int usuarioId);
    }
}
