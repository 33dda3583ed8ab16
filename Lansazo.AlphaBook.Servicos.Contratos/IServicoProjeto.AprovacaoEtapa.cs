/*
 * Project-service operations for stage-completion approval: list a user's pending stages, then
 * approve or reject one. Both decisions take identical arguments (post, project, completion date,
 * user and stage), so either names the same completion.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using Lansazo.AlphaBook.Dominio.DTO.AprovacaoEtapa;

namespace Lansazo.AlphaBook.Servicos.Contratos
{
    /// <summary>
    /// Aprovação da conclusão das etapas da linha do tempo (J25).
    /// </summary>
    public partial interface IServicoProjeto
    {
        [OperationContract]
        IEnumerable<EtapaPendenteAprovacaoDto> ListarEtapasPendentesAprovacao(int usuarioId);

        [OperationContract]
        void ValidarConclusao(long idPost, long projetoId, DateTime dataConclusao, int usuarioId, long etapaId);

        [OperationContract]
        void RejeitarConclusao(long idPost, long projetoId, DateTime dataConclusao, int usuarioId, long etapaId);
    }
}
