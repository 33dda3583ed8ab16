/*
 * Document-service operations: listings of project documents and of templates, each keyed by a
 * nivel number and scoped by user, department, taxonomy, term and a string of ids; the detail of
 * one file read as document or template; and its paged version history.
 */
using System.Collections.Generic;
using System.ServiceModel;
using Lansazo.AlphaBook.Dominio.DTO;

namespace Lansazo.AlphaBook.Servicos.Contratos
{
    /// <summary>
    /// Documentos dos projetos e templates: navegação pelas taxonomias, busca, detalhe e versões (J39, J40).
    /// </summary>
    public partial interface IServicoDocumento
    {
        [OperationContract]
        IEnumerable<DocumentoDto> ListarDocumentosProjeto(int nivel, long? projetoId, long usuarioId, long departamentoUsuarioId, long? departamentoId, long? taxonomiaId, string termo, string idsDocumentos);

        [OperationContract]
        IEnumerable<DocumentoDto> ListarTemplates(int nivel, long usuarioId, long? departamentoId, long? taxonomiaId, string termo, string idsTemplates);

        [OperationContract]
        DocumentoDetalheDto ObterDetalheDocumento(long arquivoId, bool template);

        [OperationContract]
        IEnumerable<HistoricoArquivoDto> ListarHistoricoArquivo(long arquivoId, int? ordenacao, int? tipo, int pagina);
    }
}
