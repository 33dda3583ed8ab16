/*
 * WCF contract for market-data parameters: read the last update, list parameters by states,
 * cities, a target-city flag and a term, handle an uploaded load, and read a project's city data.
 * SalvarPlanilha returns a validation summary, and it, EfetivarImportacao and CancelarUpload each
 * take a CargaInteligenciaMercado.
 */
using System.Collections.Generic;
using System.ServiceModel;
using Lansazo.AlphaBook.Dominio;
using Lansazo.AlphaBook.Dominio.DTO;
using Lansazo.AlphaBook.Dominio.DTO.InteligenciaMercado;

namespace Lansazo.AlphaBook.Servicos.Contratos
{
    [ServiceContract]
    public interface IServicoInteligenciaMercado
    {
        [OperationContract]
        DadoAtualizacaoParametros ObterDadosUltimaAtualizacao();

        [OperationContract]
        IEnumerable<ParametroMercadoDTO> ListarParametros(int ordenacao, int tipo, int pagina, string estados, string cidades, bool cidadeAlvo, string termoBusca, int? tamanhoPagina);

        /// <summary>
        /// WCF forbids two operations with one name, so this overload is published as
        /// ListarParametrosExportacao; it drops paging and ordering.
        /// </summary>
        [OperationContract(Name = "ListarParametrosExportacao")]
        IEnumerable<ParametroMercadoDTO> ListarParametros(string estados, string cidades, bool cidadeAlvo, string termoBusca);

        [OperationContract]
        SumarioValidacaoPlanilhaDTO SalvarPlanilha(int idUsuario, CargaInteligenciaMercado carga);

        [OperationContract]
        bool EfetivarImportacao(CargaInteligenciaMercado carga);

        [OperationContract]
        void CancelarUpload(CargaInteligenciaMercado carga);

        [OperationContract]
        DadosCidadeDto ObterDadosCidadePorProjeto(long projetoId);
    }
}
