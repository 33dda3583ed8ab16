namespace Lansazo.AlphaBook.ServicoAgendaTeste {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName="ServicoAgendaTeste.IServicoAgenda")]
    public interface IServicoAgenda {
        
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IServicoAgenda/ListarCompromissos", ReplyAction="http://tempuri.org/IServicoAgenda/ListarCompromissosResponse")]
        Lansazo.AlphaBook.Dominio.DTO.CompromissoDto[] ListarCompromissos(int ordenacao, int tipo, int pagina, System.Nullable<int> usuarioId, System.Nullable<long> idProjeto, System.Nullable<int> tamanhoPagina, string status, System.Nullable<System.DateTime> dataInicio, System.Nullable<System.DateTime> dataFim, string texto, System.Nullable<long> idContato, string idsCompromissos);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IServicoAgenda/ListarCompromissos", ReplyAction="http://tempuri.org/IServicoAgenda/ListarCompromissosResponse")]
        System.Threading.Tasks.Task<Lansazo.AlphaBook.Dominio.DTO.CompromissoDto[]> ListarCompromissosAsync(int ordenacao, int tipo, int pagina, System.Nullable<int> usuarioId, System.Nullable<long> idProjeto, System.Nullable<int> tamanhoPagina, string status, System.Nullable<System.DateTime> dataInicio, System.Nullable<System.DateTime> dataFim, string texto, System.Nullable<long> idContato, string idsCompromissos);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IServicoAgenda/ExcluirCompromisso", ReplyAction="http://tempuri.org/IServicoAgenda/ExcluirCompromissoResponse")]
        void ExcluirCompromisso(int idCompromisso, string email);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IServicoAgenda/ExcluirCompromisso", ReplyAction="http://tempuri.org/IServicoAgenda/ExcluirCompromissoResponse")]
        System.Threading.Tasks.Task ExcluirCompromissoAsync(int idCompromisso, string email);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IServicoAgenda/ObterCompromisso", ReplyAction="http://tempuri.org/IServicoAgenda/ObterCompromissoResponse")]
        Lansazo.AlphaBook.Dominio.DTO.CompromissoDto ObterCompromisso(int idCompromisso);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IServicoAgenda/ObterCompromisso", ReplyAction="http://tempuri.org/IServicoAgenda/ObterCompromissoResponse")]
        System.Threading.Tasks.Task<Lansazo.AlphaBook.Dominio.DTO.CompromissoDto> ObterCompromissoAsync(int idCompromisso);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IServicoAgenda/AssumirCompromisso", ReplyAction="http://tempuri.org/IServicoAgenda/AssumirCompromissoResponse")]
        void AssumirCompromisso(Lansazo.AlphaBook.Dominio.Compromisso compromisso, int idUsuario, string emailNovoUsuario);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IServicoAgenda/AssumirCompromisso", ReplyAction="http://tempuri.org/IServicoAgenda/AssumirCompromissoResponse")]
        System.Threading.Tasks.Task AssumirCompromissoAsync(Lansazo.AlphaBook.Dominio.Compromisso compromisso, int idUsuario, string emailNovoUsuario);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IServicoAgenda/SalvarCompromisso", ReplyAction="http://tempuri.org/IServicoAgenda/SalvarCompromissoResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(Resource.Services.FaultContracts.DomainFaultContract), Action="http://tempuri.org/IServicoAgenda/SalvarCompromissoDomainFaultContractFault", Name="DomainFaultContract", Namespace="http://schemas.datacontract.org/2004/07/Resource.Services.FaultContracts")]
        int SalvarCompromisso(Lansazo.AlphaBook.Dominio.Compromisso compromisso, long idDepartamento, long idProjeto, long idStatusProjeto);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IServicoAgenda/SalvarCompromisso", ReplyAction="http://tempuri.org/IServicoAgenda/SalvarCompromissoResponse")]
        System.Threading.Tasks.Task<int> SalvarCompromissoAsync(Lansazo.AlphaBook.Dominio.Compromisso compromisso, long idDepartamento, long idProjeto, long idStatusProjeto);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IServicoAgenda/InserirOuAtualizarNotificacao", ReplyAction="http://tempuri.org/IServicoAgenda/InserirOuAtualizarNotificacaoResponse")]
        void InserirOuAtualizarNotificacao(Lansazo.AlphaBook.Dominio.Compromisso compromisso);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IServicoAgenda/InserirOuAtualizarNotificacao", ReplyAction="http://tempuri.org/IServicoAgenda/InserirOuAtualizarNotificacaoResponse")]
        System.Threading.Tasks.Task InserirOuAtualizarNotificacaoAsync(Lansazo.AlphaBook.Dominio.Compromisso compromisso);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IServicoAgenda/ExcluirNotificacao", ReplyAction="http://tempuri.org/IServicoAgenda/ExcluirNotificacaoResponse")]
        void ExcluirNotificacao(Lansazo.AlphaBook.Dominio.Compromisso compromisso);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IServicoAgenda/ExcluirNotificacao", ReplyAction="http://tempuri.org/IServicoAgenda/ExcluirNotificacaoResponse")]
        System.Threading.Tasks.Task ExcluirNotificacaoAsync(Lansazo.AlphaBook.Dominio.Compromisso compromisso);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IServicoAgenda/ListarConvidadosPorTermo", ReplyAction="http://tempuri.org/IServicoAgenda/ListarConvidadosPorTermoResponse")]
        Lansazo.AlphaBook.Dominio.DTO.UsuarioDto[] ListarConvidadosPorTermo(string termo);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IServicoAgenda/ListarConvidadosPorTermo", ReplyAction="http://tempuri.org/IServicoAgenda/ListarConvidadosPorTermoResponse")]
        System.Threading.Tasks.Task<Lansazo.AlphaBook.Dominio.DTO.UsuarioDto[]> ListarConvidadosPorTermoAsync(string termo);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IServicoAgenda/ListarConvidadosPorCompromisso", ReplyAction="http://tempuri.org/IServicoAgenda/ListarConvidadosPorCompromissoResponse")]
        Lansazo.AlphaBook.Dominio.DTO.UsuarioDto[] ListarConvidadosPorCompromisso(int compromissoId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IServicoAgenda/ListarConvidadosPorCompromisso", ReplyAction="http://tempuri.org/IServicoAgenda/ListarConvidadosPorCompromissoResponse")]
        System.Threading.Tasks.Task<Lansazo.AlphaBook.Dominio.DTO.UsuarioDto[]> ListarConvidadosPorCompromissoAsync(int compromissoId);
    }
}
