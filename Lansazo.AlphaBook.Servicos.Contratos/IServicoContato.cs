/*
 * The ServiceContract attribute here joins all parts of the partial IServicoContato into one WCF
 * contract. This part manages contact categories (list, paged search, read, save, delete, check
 * for linked contacts), filters and pages contacts, links and unlinks contacts and projects, and
 * reads a project's main contact.
 */
using System.Collections.Generic;
using System.ServiceModel;
using Lansazo.AlphaBook.Dominio;
using Lansazo.AlphaBook.Dominio.DTO;

namespace Lansazo.AlphaBook.Servicos.Contratos
{
    [ServiceContract]
    public partial interface IServicoContato
    {
        [OperationContract]
        IEnumerable<Categoria> ListarCategoria();

        [OperationContract]
        IEnumerable<Categoria> ListarCategoriasContato(string termo, int? ordenacao, int pagina, int? tamanhoPagina);

        [OperationContract]
        Categoria ObterCategoria(int categoriaId);

        [OperationContract]
        int SalvarCategoriaContato(Categoria categoria);

        [OperationContract]
        void ExcluirCategoriaContato(Categoria categoria);

        [OperationContract]
        bool ExistemContatosAssociados(Categoria categoria);

        /// <summary>
        /// Multi-value filters such as contact types, states and contact ids arrive as single
        /// strings rather than lists.
        /// </summary>
        [OperationContract]
        IEnumerable<ContatoDto> ListarContatos(int usuarioId, int pagina, string tiposContato, string estados, string cidade, bool? meusProjetos,
                                               bool? projetosSeguidos, long? categoriaId, string letra, long? projetoId, string termo,
                                               bool contatosDoProjeto, string idsContatos, int tamanhoPagina, bool exportacao);

        [OperationContract]
        void AssociarProjetos(long contatoId, IEnumerable<long> projetos);

        [OperationContract]
        void DissociarProjetos(long contatoId, IEnumerable<long> projetos, bool todosProjetos);

        [OperationContract]
        ContatoDto ObterContatoPrincipalProjeto(long projetoId);
    }
}
