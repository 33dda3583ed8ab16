/*
 * Declares WCF operations of the project service for contract information and advances, meeting
 * minutes, the documentation-collection e-mail, financial data with its uses and report, stages
 * and the project timeline with its posts and baseline, the paged received and department project
 * lists, and changing the responsible user. These members merge with the other IServicoProjeto
 * declarations into one interface, so the [ServiceContract] on the declaration in
 * IServicoProjeto.cs covers them, and each [OperationContract] exposes its method. Most calls are
 * keyed by projetoId, several add the caller's usuarioId and departamentoId, and some reads have a
 * save that takes the same DTO type back.
 */
using System.Collections.Generic;
using System.IO;
using System.ServiceModel;
using Lansazo.AlphaBook.Dominio;
using Lansazo.AlphaBook.Dominio.DTO;
using Lansazo.AlphaBook.Dominio.DTO.Projeto;

namespace Lansazo.AlphaBook.Servicos.Contratos
{
    /// <summary>
    /// Projetos, parte 2: contrato, atas, cobrança de documentação, dados financeiros, linha do
    /// tempo, projetos recebidos e do departamento (J18-J24).
    /// </summary>
    public partial interface IServicoProjeto
    {
        /// <summary>
        /// WCF builds the message contract from method and parameter names, so renaming either
        /// changes the contract that clients are bound to.
        /// </summary>
        [OperationContract]
        InformacaoContrato ObterInformacoesContrato(long projetoId);

        [OperationContract]
        ParticularidadeAdiantamento[] ListarAdiantamentosContrato(long projetoId);

        [OperationContract]
        long SalvarInformacoesContrato(InformacaoContrato informacaoContrato, long projetoId);

        [OperationContract]
        AtaReuniao ObterAtaReuniao(long id);

        /// <summary>
        /// Paging uses pagina and tamanhoPagina, both plain int, so every caller must give a page
        /// size.
        /// </summary>
        [OperationContract]
        IEnumerable<AtaReuniao> ListarAtasReunioes(long projetoId, int usuarioId, long departamentoId, int pagina, int tamanhoPagina);

        [OperationContract]
        void SalvarAtaReuniao(AtaReuniao ataReuniao, long projetoId);

        [OperationContract]
        EmailDto ObterInformacoesCobrancaDocumentacao(long projetoId);

        [OperationContract]
        int SalvarCobrancaDocumentacao(EmailDto email, long projetoId, int usuarioId);

        [OperationContract]
        DadosFinanceirosDto ObterDadosFinanceiros(long projetoId);

        [OperationContract]
        IEnumerable<Uso> ListarUsos();

        [OperationContract]
        long SalvarDadosFinanceiros(DadosFinanceiros dadosFinanceiros);

        /// <summary>
        /// The report comes back as a Stream that the caller reads and must dispose; it is built
        /// from a DadosProjeto and a department, not from a project id.
        /// </summary>
        [OperationContract]
        Stream ObterRelatorioDadosFinanceiros(DadosProjeto projeto, long departamentoId);

        [OperationContract]
        IEnumerable<PassagemEtapa> ListarPassagensEtapa(long departamentoId);

        [OperationContract]
        IEnumerable<Etapa> ListarEtapas(long departamentoId);

        /// <summary>
        /// This and the next three operations take the same (projetoId, departamentoId) pair and
        /// return EtapaLinhaTempo items, so callers choose the view by operation name, not by
        /// argument.
        /// </summary>
        [OperationContract]
        IEnumerable<EtapaLinhaTempo> ListarEtapasLinhaTempo(long projetoId, long departamentoId);

        [OperationContract]
        IEnumerable<EtapaLinhaTempo> ListarEtapasLinhaTempoCronologica(long projetoId, long departamentoId);

        [OperationContract]
        IEnumerable<EtapaLinhaTempo> ListarEtapasLinhaTempoFases(long projetoId, long departamentoId);

        [OperationContract]
        IEnumerable<EtapaLinhaTempo> ListarEtapasPost(long projetoId, long departamentoId);

        [OperationContract]
        IEnumerable<FaseProjetoDto> ListarFasesProjetoEtapa(long projetoId, long etapaId);

        [OperationContract]
        EtapaLinhaTempo ObterEtapaLinhaTempo(long projetoId, long etapaId);

        [OperationContract]
        IEnumerable<PostagemDto> ListarPostsLinhaTempo(DetalheLinhaTempoDTO detalhe);

        [OperationContract]
        IEnumerable<PostagemDto> ListarPostsEtapaLinhaTempo(long projetoId, long etapaId, int usuarioId, long departamentoId);

        [OperationContract]
        void SalvarBaseline(LinhaTempo linhaTempo, long departamentoId);

        [OperationContract]
        void AtualizarDataPrevisao(EtapaLinhaTempo etapaLinhaTempo, long projetoId, int usuarioId);

        /// <summary>
        /// Filters arrive as loose parameters, many of them string, so swapping two, such as
        /// estados and cidade, still compiles; the department list below takes nomeProjeto and
        /// idsProjetos where this one takes termoBusca.
        /// </summary>
        [OperationContract]
        IEnumerable<ProjetoDto> ListarProjetosRecebidos(int usuarioId, long departamentoId, int ordenacao, int tipo, int pagina, bool? cidadeAlvo,
                                                        string estados, string cidade, string idStatus, string termoBusca, int? tamanhoPagina);

        [OperationContract]
        IEnumerable<ProjetoDto> ListarProjetosDepartamento(int usuarioId, long departamentoId, int ordenacao, int tipo, int pagina, bool? cidadeAlvo,
                                                           string estados, string cidade, string idStatus, string nomeProjeto, string idsProjetos,
                                                           int? tamanhoPagina);

        /// <summary>
        /// usuarioResponsavelId and usuarioId are both int, so the compiler cannot catch them
        /// passed in the wrong order.
        /// </summary>
        [OperationContract]
        void AtualizarResponsavel(long projetoId, int usuarioResponsavelId, int usuarioId);
    }
}
