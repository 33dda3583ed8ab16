/*
 * The ServiceContract attribute here makes one WCF contract of every part of the partial
 * IServicoDocumento. This part lists taxonomy nodes for documents or templates, keeps a status per
 * manual file, deletes rows of a named table by insertion time, takes the PlanilhasBI rows one DTO
 * per call, and pages a post's attachments.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using Lansazo.AlphaBook.Dominio;
using Lansazo.AlphaBook.Dominio.DTO;
using Lansazo.AlphaBook.Dominio.DTO.PlanilhasBI;

namespace Lansazo.AlphaBook.Servicos.Contratos
{
    [ServiceContract]
    public partial interface IServicoDocumento
    {
        /// <summary>
        /// The template flag switches between document and template taxonomies; tamanhoPagina is
        /// nullable beside a required pagina.
        /// </summary>
        [OperationContract]
        IEnumerable<TaxonomiaDto> ListarTaxonomiaDocumentos(long? taxonomiaId, long? departamentoId, string termo, int? ordenacao, int? tipo, int pagina, int? tamanhoPagina, bool template);

        /// <summary>
        /// The status operations share ArquivosManuaisItens: read by file id, insert a list, then
        /// set one item's flag by its integer id.
        /// </summary>
        [OperationContract]
        IEnumerable<ArquivosManuaisItens> ListarStatus(int idArquivo);

        [OperationContract]
        void InserirDadosStatus(List<ArquivosManuaisItens> lista);

        [OperationContract]
        void AtualizarStatusArquivosManuais(int id, bool status);

        /// <summary>
        /// Removal is keyed by a table name given as plain text plus an insertion DateTime, not by
        /// row ids.
        /// </summary>
        [OperationContract]
        void DeletarArquivosManuais(string nomeTabela, DateTime dataInsercao);

        /// <summary>
        /// This and each following Inserir operation take one DTO per call, so loading N items
        /// costs N service calls.
        /// </summary>
        [OperationContract]
        void InserirlistaSecuritizacoes(SecuritizacoesDTO item);

        [OperationContract]
        void InserirlistaAcaoJudicial(AcaoJudicialDTO item);

        [OperationContract]
        void InserirlistaActionPlan(ActionPlanDTO item);

        [OperationContract]
        void InserirlistaAF(AFDTO item);

        [OperationContract]
        void InserirAFSemRegistro(AFSemRegistroDTO item);

        [OperationContract]
        void InserirlistaBancoEmissor(BancoEmissorDTO item);

        [OperationContract]
        void InserirCadastroEmpreendimentos(CadastroEmpreendimentosDTO item);

        [OperationContract]
        void InserirBaseParticipacao(BaseParticipacaoDTO item);

        [OperationContract]
        void InserirlistaCpfCnpj(CpfCnpjDTO item);

        [OperationContract]
        void InserirlistaDadosCadastrais(DadosCadastraisDTO item);

        [OperationContract]
        void InserirlistaDonosCarteira(DonosCarteiraDTO item);

        [OperationContract]
        void InserirlistaGarantias(GarantiasDTO item);

        [OperationContract]
        void InserirlistaIrrevogavelIrretratavel(IrrevogavelIrretratavelDTO item);

        [OperationContract]
        void InserirJundiaiFixa(JundiaiFixaDTO item);

        [OperationContract]
        void InserirlistaPedidosDistrato(PedidosDistratoDTO item);

        [OperationContract]
        void InserirlistaPercentualVendido(PercentualVendidoDTO item);

        [OperationContract]
        void InserirlistaPermutaServicos(PermutaServicosDTO item);

        [OperationContract]
        void InserirlistaPlanoConstrutor(PlanoConstrutorDTO item);

        [OperationContract]
        void InserirlistaRenegociacoes(RenegociacoesDTO item);

        [OperationContract]
        void InserirlistaScoreSerasa(ScoreSerasaDTO item);

        [OperationContract]
        void InserirlistaStatusCobranca(StatusCobrancaDTO item);

        [OperationContract]
        void InserirlistaTipoLote(TipoLoteDTO item);

        [OperationContract]
        void InserirlistaValorM2(ValorM2DTO item);

        [OperationContract]
        void InserirlistaZTloans(ZTloansDTO item);

        /// <summary>
        /// Pages a post's attachments with ordering and type numbers, scoped by user and department
        /// ids.
        /// </summary>
        [OperationContract]
        IEnumerable<ArquivoDto> ListarAnexosPostagem(int ordenacao, int tipo, int pagina, long postagemId, int usuarioId, long departamentoId);
    }
}
