/*
 * Declares the WCF contract for protocol statuses and protocols: paged and full status lists,
 * reading, saving and deleting a status, listing a project's protocols and parent protocols,
 * reading one with or without filhos, and including, editing or deleting a protocol. Incluir
 * returns a long while Editar returns nothing, so creating and changing go through separate
 * operations.
 */
using System.Collections.Generic;
using System.ServiceModel;
using Lansazo.AlphaBook.Dominio;
using Lansazo.AlphaBook.Dominio.DTO;

namespace Lansazo.AlphaBook.Servicos.Contratos
{
    [ServiceContract]
    public interface IServicoProtocolo
    {
        [OperationContract]
        IEnumerable<StatusProtocoloDto> ListarStatusProtocolo(int ordenacao, int tipo, int pagina, string termo);

        [OperationContract]
        StatusProtocoloDto ObterStatusProtocolo(long statusId);

        [OperationContract]
        void SalvarStatusProtocolo(StatusProtocolo status);

        [OperationContract]
        void ExcluirStatusProtocolo(StatusProtocolo status);

        /// <summary>
        /// WCF names an operation after its method by default, and two operations may not share a
        /// name, so this overload needs its own Name or the contract fails to load.
        /// </summary>
        [OperationContract(Name = "ListarTodosStatusProtocolo")]
        IEnumerable<StatusProtocoloDto> ListarStatusProtocolo();

        /// <summary>
        /// usuarioId is long here, while other services take user ids as int; tamanhoPagina is a
        /// plain int, so a page size is always sent.
        /// </summary>
        [OperationContract]
        IEnumerable<ProtocoloDto> ListarProtocolosProjeto(int ordenacao, int tipo, int pagina, long usuarioId, long departamentoId, long? projetoId, string status, string termo, string idsProtocolos, int tamanhoPagina);

        [OperationContract]
        ProtocoloDto ObterProtocolo(long protocoloId, bool filhos);

        [OperationContract]
        IEnumerable<ProtocoloDto> ListarProtocolosPai(int usuarioId, long departamentoId, long projetoId);

        [OperationContract]
        long Incluir(Protocolo protocolo);

        [OperationContract]
        void Editar(Protocolo protocolo);

        [OperationContract]
        void ExcluirProtocolo(Protocolo protocolo);
    }
}
