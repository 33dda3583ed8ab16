/*
 * Declares the WCF contract for taxonomies and their classifications: listing taxonomies, paged
 * classification search, reading, saving, including and deleting both kinds, and linking a file to
 * a classification through AtualizarDadosTaxonomia. Salvar and the delete operations take the
 * whole entity, while Incluir and IncluirClassificacao take their fields one by one.
 */
using System.Collections.Generic;
using System.ServiceModel;
using Lansazo.AlphaBook.Dominio;
using Lansazo.AlphaBook.Dominio.DTO;

namespace Lansazo.AlphaBook.Servicos.Contratos
{
    [ServiceContract]
    public interface IServicoTaxonomia
    {
        [OperationContract]
        IEnumerable<Taxonomia> ListarTaxonomias(long? classificacaoId, bool template);

        [OperationContract]
        void Salvar(Taxonomia taxonomia);

        [OperationContract]
        void Excluir(Taxonomia taxonomia);

        /// <summary>
        /// Only pagina and tamanhoPagina are required; every other filter and the ordering are
        /// nullable.
        /// </summary>
        [OperationContract]
        IEnumerable<ClassificacaoTaxonomiaDto> ListarClassificacoes(long? classificacaoId, long? taxonomiaId, long? privacidadeId, string termo, int? ordenacao, int? tipo, int pagina, int tamanhoPagina);

        [OperationContract]
        void SalvarClassificacao(ClassificacaoTaxonomia classificacao);

        [OperationContract]
        void ExcluirClassificacao(ClassificacaoTaxonomia classificacao);

        [OperationContract]
        ClassificacaoTaxonomiaDto ObterClassificacaoPadraoProtocolos();

        [OperationContract]
        IEnumerable<ClassificacaoTaxonomiaDto> ListarClassificacoesTaxonomia(long taxonomiaId);

        [OperationContract]
        ClassificacaoTaxonomiaDto ObterClassificacaoTaxonomia(long classificacaoTaxonomiaId);

        /// <summary>
        /// Incluir returns nothing, so the caller gets no key of the new taxonomy back;
        /// taxonomiaPaiId is nullable.
        /// </summary>
        [OperationContract]
        void Incluir(string nome, long? taxonomiaPaiId, long departamentoId, bool template);

        [OperationContract]
        void IncluirClassificacao(long taxonomiaId, long privacidadeId, string paraQueServe, string palavrasChave, string nome, bool milestone);

        [OperationContract]
        void AtualizarDadosTaxonomia(long arquivoId, long classificacaoTaxonomiaId);
    }
}
