/*
 * Declares the report operations of the project service: status lists for a department, projects
 * by responsible user, and the pipeline, landbank and progress reports, each as a paged list and
 * an exported Stream. A report's list and export take the same filters, except that lists add
 * ordering and paging and exports add an administrador flag, so a filter added to one belongs in
 * its partner too. The progress report passes one FiltroRelatorioAndamentoProjetos object to both
 * calls.
 */
using System.Collections.Generic;
using System.IO;
using System.ServiceModel;
using Lansazo.AlphaBook.Dominio;
using Lansazo.AlphaBook.Dominio.DTO;
using Lansazo.AlphaBook.Dominio.DTO.Relatorio.AndamentoProjetos;

namespace Lansazo.AlphaBook.Servicos.Contratos
{
    /// <summary>
    /// Relatórios: estrutura, pipeline, landbank e andamento dos projetos (J47-J50).
    /// </summary>
    public partial interface IServicoProjeto
    {
        [OperationContract]
        IEnumerable<StatusProjetoDto> ListarStatusProjetoPorDepartamento(long departamentoId);

        [OperationContract]
        IEnumerable<StatusProjetoDto> ListarStatusProjetoRelatorio(long departamentoId);

        [OperationContract]
        IEnumerable<ProjetoDto> ListarProjetosPorResponsavel(int usuarioId, string status, bool ultimoNivel);

        [OperationContract]
        IEnumerable<ProjetoRelatorioDto> ListarDadosPipeline(long departamentoId, int ordenacao, int tipo, int pagina, string estados, string cidade,
                                                             string idStatus, string usuarios, int? tamanhoPagina);

        /// <summary>
        /// The export returns a Stream that the caller reads and disposes.
        /// </summary>
        [OperationContract]
        Stream RelatorioPipelineExportar(long departamentoId, bool administrador, string estados, string cidade, string idStatus, string usuarios);

        /// <summary>
        /// produtoId and etapaId are nullable, so either can be left out, unlike departamentoId.
        /// </summary>
        [OperationContract]
        IEnumerable<ProjetoRelatorioDto> ListarProjetosLandbank(long departamentoId, int ordenacao, int tipo, int pagina, string estados, string cidade,
                                                                string idStatus, string usuarios, string maturacao, int? tamanhoPagina, int? produtoId,
                                                                long? etapaId);

        [OperationContract]
        Stream RelatorioLandbankExportar(long departamentoId, bool administrador, string estados, string cidade, string idStatus, string usuarios,
                                         string maturacao, int? produtoId, long? etapaId);

        [OperationContract]
        IEnumerable<Etapa> ListarEtapasRelatorioAndamentoProjetos(long departamentoId);

        [OperationContract]
        IEnumerable<ItemRelatorioAndamentoProjetos> ListarRelatorioAndamentoProjetos(FiltroRelatorioAndamentoProjetos filtro);

        [OperationContract]
        Stream ExportarRelatorioAndamentoProjetos(FiltroRelatorioAndamentoProjetos filtro);
    }
}
