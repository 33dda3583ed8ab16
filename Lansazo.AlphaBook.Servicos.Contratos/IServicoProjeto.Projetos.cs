/*
 * Declares the main project-service operations: reading and saving project and terrain data,
 * permission and responsible-user checks, name, responsible and status histories, followers and
 * favourites, counters, IndicarProjeto, phases, cost centres, passagem data and the main contact,
 * plus deleting a terrain or a project. Its members fall under the single [ServiceContract] of
 * IServicoProjeto. Many reads take the caller's usuarioId, and the paged lists use the ordenacao,
 * tipo and pagina trio.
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
    /// Projetos: dados, terreno, responsáveis e históricos, seguidores, fases, centros de custo,
    /// passagem e contatos principais (J11-J17).
    /// </summary>
    public partial interface IServicoProjeto
    {
        [OperationContract]
        DadosProjetoDTO ObterDadosProjeto(long id, int usuarioId);

        [OperationContract]
        ProjetoDto ObterProjeto(long projetoId, int usuarioId);

        [OperationContract]
        IEnumerable<ProjetoDto> ListarProjetos(string termo);

        [OperationContract]
        IEnumerable<FaseProjetoDto> ListarProjetosFilhos(long projetoId);

        [OperationContract]
        IEnumerable<StatusProjetoDto> ListarStatusProjeto(long? projetoId, long? departamentoId);

        [OperationContract]
        IEnumerable<Produto> ListarProdutos();

        /// <summary>
        /// Project and terrain data are saved in one call here, while SalvarDadosTerreno below
        /// saves terrain data alone against a project id.
        /// </summary>
        [OperationContract]
        void SalvarDadosProjeto(DadosProjeto dadosProjeto, int usuarioId, DadosTerreno dadosTerreno);

        [OperationContract]
        Stream ObterRelatorioDadosProjeto(DadosProjeto projeto, long departamentoId, int usuarioId);

        [OperationContract]
        bool ObterPermissaoAlteracao(long projetoId, int usuarioId);

        /// <summary>
        /// The int? return lets the operation answer with no responsible user, so callers must
        /// handle null.
        /// </summary>
        [OperationContract]
        int? ObterIdResponsavelProjeto(long projetoId);

        [OperationContract]
        DadosTerrenoDto ObterDadosTerreno(long projetoId, int usuarioId, long departamentoId);

        [OperationContract]
        void SalvarDadosTerreno(DadosTerreno dadosTerreno, long projetoId);

        [OperationContract]
        IEnumerable<UsuarioDto> ListarUsuariosResponsaveis(long departamentoId, int numeroLinha, string termo);

        /// <summary>
        /// The three history reads share one shape: project id plus ordenacao, tipo and pagina,
        /// with no page size parameter.
        /// </summary>
        [OperationContract]
        IEnumerable<HistoricoProjetoDto> ObterHistoricoNome(long projetoId, int ordenacao, int tipo, int pagina);

        [OperationContract]
        IEnumerable<HistoricoProjetoDto> ObterHistoricoResponsavel(long projetoId, int ordenacao, int tipo, int pagina);

        [OperationContract]
        IEnumerable<HistoricoProjetoDto> ObterHistoricoStatus(long projetoId, int ordenacao, int tipo, int pagina);

        [OperationContract]
        IEnumerable<UsuarioDto> ListarSeguidores(long projetoId);

        [OperationContract]
        void IncluirFavorito(long projetoId, int usuarioId);

        [OperationContract]
        void RemoverFavorito(long projetoId, int usuarioId);

        /// <summary>
        /// TipoContador picks which counter is read, so one operation serves several counts for the
        /// same project, user and department.
        /// </summary>
        [OperationContract]
        ContadorDto ObterContador(long projetoId, TipoContador contador, int usuarioId, long departamentoId);

        [OperationContract]
        void IndicarProjeto(IndicacaoProjeto indicacao);

        [OperationContract]
        IEnumerable<FaseProjetoDto> ListarFasesProjeto(long projetoId, int ordenacao, int tipo, int pagina);

        /// <summary>
        /// A phase is sent as a DadosProjeto, the same type SalvarDadosProjeto takes, together with
        /// department and user.
        /// </summary>
        [OperationContract]
        void SalvarFaseProjeto(DadosProjeto fase, long departamentoId, int usuarioId);

        [OperationContract]
        CentroCusto ObterCentroCusto(long id);

        [OperationContract]
        IEnumerable<CentroCusto> ListarCentrosCusto(long projetoId);

        [OperationContract]
        void SalvarCentroCusto(CentroCusto centroCusto, int usuarioId, long projetoId);

        [OperationContract]
        IEnumerable<ConsideracaoPassagemDto> ListarDadosPassagem(long projetoId);

        [OperationContract]
        IEnumerable<ConsideracaoPassagemDto> ListarPassagemProjeto(long projetoId, int pagina, int tamanhoPagina);

        [OperationContract]
        void SalvarPassagem(Passagem passagem, int usuarioId);

        [OperationContract]
        void SalvarContatoPrincipal(long contatoId, long projetoId);

        /// <summary>
        /// Both delete operations take only the project id.
        /// </summary>
        [OperationContract]
        void ExcluirTerreno(long projetoId);

        [OperationContract]
        void ExcluirProjeto(long projetoId);
    }
}
