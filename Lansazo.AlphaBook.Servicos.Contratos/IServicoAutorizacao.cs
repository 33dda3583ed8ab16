/*
 * WCF contract for access rules: it lists sections and actions as option DTOs, pages the
 * authorization rows for a department filtered by action, section and admin flag, and saves a
 * batch of authorizations in one call.
 */
using System.Collections.Generic;
using System.ServiceModel;
using Lansazo.AlphaBook.Dominio;
using Lansazo.AlphaBook.Dominio.DTO.Admin.PerfilAcesso;
using Lansazo.AlphaBook.Dominio.Permissao;

namespace Lansazo.AlphaBook.Servicos.Contratos
{
    [ServiceContract]
    public interface IServicoAutorizacao
    {
        [OperationContract]
        IEnumerable<OpcaoDTO> ListarSecoes();

        [OperationContract]
        IEnumerable<OpcaoDTO> ListarAcoes();

        [OperationContract]
        IEnumerable<AutorizacaoDTO> ListarAutorizacoes(long departamentoId, Acao acao, Secao secao, bool administrador, int pagina, int? tamanhoPagina);

        [OperationContract]
        void SalvarAutorizacoes(IEnumerable<Autorizacao> autorizacoes);
    }
}
