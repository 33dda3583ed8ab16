/*
 * Declares the project service's administration operations for project statuses, links and their
 * icons, uses and products. This is the only [ServiceContract] on IServicoProjeto, and since
 * partial declarations merge into one interface it makes every operation of the interface part of
 * one WCF contract. Most catalogues pair a paged search, a read by id, a save of the entity and a
 * delete.
 */
using System.Collections.Generic;
using System.ServiceModel;
using Lansazo.AlphaBook.Dominio;
using Lansazo.AlphaBook.Dominio.DTO;

namespace Lansazo.AlphaBook.Servicos.Contratos
{
    [ServiceContract]
    public partial interface IServicoProjeto
    {
        /// <summary>
        /// Every parameter except pagina is nullable, so callers may leave any filter, the ordering
        /// and the page size empty.
        /// </summary>
        [OperationContract]
        IEnumerable<StatusProjetoDto> ListarStatusProjetos(long? statusId, long? departamentoId, string termo, int? ordenacao, int? tipo, int pagina, int? tamanhoPagina);

        [OperationContract]
        void SalvarStatusProjeto(StatusProjeto status);

        /// <summary>
        /// Deleting a status takes the whole StatusProjeto, while ExcluirUso and ExcluirProduto
        /// take only an int id.
        /// </summary>
        [OperationContract]
        void ExcluirStatusProjeto(StatusProjeto status);

        [OperationContract]
        IEnumerable<LinkDto> ListarLink(int ordenacao, int tipo, int pagina, string termo);

        [OperationContract]
        LinkDto ObterLink(int linkId);

        [OperationContract]
        IEnumerable<IconeLink> ListarIconesLink();

        [OperationContract]
        void SalvarLink(Link link);

        [OperationContract]
        void RemoverLink(int linkId);

        [OperationContract]
        IEnumerable<Uso> PesquisarUsos(int ordenacao, int tipo, int pagina);

        [OperationContract]
        Uso ObterUso(int id);

        [OperationContract]
        void SalvarUso(Uso uso);

        [OperationContract]
        void ExcluirUso(int id);

        [OperationContract]
        IEnumerable<Produto> PesquisarProdutos(int ordenacao, int tipo, int pagina);

        [OperationContract]
        Produto ObterProduto(int id);

        [OperationContract]
        void SalvarProduto(Produto produto);

        [OperationContract]
        void ExcluirProduto(int id);
    }
}
