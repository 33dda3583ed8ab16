using System;
using System.Collections.Generic;
using System.ServiceModel;
using Lansazo.AlphaBook.Dominio;
using Lansazo.AlphaBook.Dominio.DTO;
using Resource.Services.FaultContracts;

namespace Lansazo.AlphaBook.Servicos.Contratos
{
    /// <summary>
    /// A agenda (J30). O site hospeda este serviço (ServicoAgenda.svc), e AgendaController grava o
    /// compromisso por SOAP com a referência gerada ServicoAgendaTeste: o namespace padrão do
    /// contrato dá as mesmas ações dela.
    /// </summary>
    [ServiceContract]
    public interface IServicoAgenda
    {
        [OperationContract]
        IEnumerable<CompromissoDto> ListarCompromissos(int ordenacao, int tipo, int pagina, int? usuarioId, long? idProjeto, int? tamanhoPagina, string status,
                                                       DateTime? dataInicio, DateTime? dataFim, string texto, long? idContato, string idsCompromissos);

        [OperationContract]
        void ExcluirCompromisso(int idCompromisso, string email);

        [OperationContract]
        CompromissoDto ObterCompromisso(int idCompromisso);

        [OperationContract]
        void AssumirCompromisso(Compromisso compromisso, int idUsuario, string emailNovoUsuario);

        [OperationContract]
        [FaultContract(typeof(DomainFaultContract))]
        int SalvarCompromisso(Compromisso compromisso, long idDepartamento, long idProjeto, long idStatusProjeto);

        [OperationContract]
        void InserirOuAtualizarNotificacao(Compromisso compromisso);

        [OperationContract]
        void ExcluirNotificacao(Compromisso compromisso);

        [OperationContract]
        IEnumerable<UsuarioDto> ListarConvidados(string termo);
    }
}
