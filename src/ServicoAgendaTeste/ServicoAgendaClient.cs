namespace Lansazo.AlphaBook.ServicoAgendaTeste {
    using System;
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public partial class ServicoAgendaClient : System.ServiceModel.ClientBase<Lansazo.AlphaBook.ServicoAgendaTeste.IServicoAgenda>, Lansazo.AlphaBook.ServicoAgendaTeste.IServicoAgenda {
        
        public ServicoAgendaClient() {
        }
        
        public ServicoAgendaClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public ServicoAgendaClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public ServicoAgendaClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public ServicoAgendaClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        public Lansazo.AlphaBook.Dominio.DTO.CompromissoDto[] ListarCompromissos(int ordenacao, int tipo, int pagina, System.Nullable<int> usuarioId, System.Nullable<long> idProjeto, System.Nullable<int> tamanhoPagina, string status, System.Nullable<System.DateTime> dataInicio, System.Nullable<System.DateTime> dataFim, string texto, System.Nullable<long> idContato, string idsCompromissos) {
            return base.Channel.ListarCompromissos(ordenacao, tipo, pagina, usuarioId, idProjeto, tamanhoPagina, status, dataInicio, dataFim, texto, idContato, idsCompromissos);
        }
        
        public System.Threading.Tasks.Task<Lansazo.AlphaBook.Dominio.DTO.CompromissoDto[]> ListarCompromissosAsync(int ordenacao, int tipo, int pagina, System.Nullable<int> usuarioId, System.Nullable<long> idProjeto, System.Nullable<int> tamanhoPagina, string status, System.Nullable<System.DateTime> dataInicio, System.Nullable<System.DateTime> dataFim, string texto, System.Nullable<long> idContato, string idsCompromissos) {
            return base.Channel.ListarCompromissosAsync(ordenacao, tipo, pagina, usuarioId, idProjeto, tamanhoPagina, status, dataInicio, dataFim, texto, idContato, idsCompromissos);
        }
        
        public void ExcluirCompromisso(int idCompromisso, string email) {
            base.Channel.ExcluirCompromisso(idCompromisso, email);
        }
        
        public System.Threading.Tasks.Task ExcluirCompromissoAsync(int idCompromisso, string email) {
            return base.Channel.ExcluirCompromissoAsync(idCompromisso, email);
        }
        
        public Lansazo.AlphaBook.Dominio.DTO.CompromissoDto ObterCompromisso(int idCompromisso) {
            return base.Channel.ObterCompromisso(idCompromisso);
        }
        
        public System.Threading.Tasks.Task<Lansazo.AlphaBook.Dominio.DTO.CompromissoDto> ObterCompromissoAsync(int idCompromisso) {
            return base.Channel.ObterCompromissoAsync(idCompromisso);
        }
        
        public void AssumirCompromisso(Lansazo.AlphaBook.Dominio.Compromisso compromisso, int idUsuario, string emailNovoUsuario) {
            base.Channel.AssumirCompromisso(compromisso, idUsuario, emailNovoUsuario);
        }
        
        public System.Threading.Tasks.Task AssumirCompromissoAsync(Lansazo.AlphaBook.Dominio.Compromisso compromisso, int idUsuario, string emailNovoUsuario) {
            return base.Channel.AssumirCompromissoAsync(compromisso, idUsuario, emailNovoUsuario);
        }
        
        public int SalvarCompromisso(Lansazo.AlphaBook.Dominio.Compromisso compromisso, long idDepartamento, long idProjeto, long idStatusProjeto) {
            return base.Channel.SalvarCompromisso(compromisso, idDepartamento, idProjeto, idStatusProjeto);
        }
        
        public System.Threading.Tasks.Task<int> SalvarCompromissoAsync(Lansazo.AlphaBook.Dominio.Compromisso compromisso, long idDepartamento, long idProjeto, long idStatusProjeto) {
            return base.Channel.SalvarCompromissoAsync(compromisso, idDepartamento, idProjeto, idStatusProjeto);
        }
        
        public void InserirOuAtualizarNotificacao(Lansazo.AlphaBook.Dominio.Compromisso compromisso) {
            base.Channel.InserirOuAtualizarNotificacao(compromisso);
        }
        
        public System.Threading.Tasks.Task InserirOuAtualizarNotificacaoAsync(Lansazo.AlphaBook.Dominio.Compromisso compromisso) {
            return base.Channel.InserirOuAtualizarNotificacaoAsync(compromisso);
        }
        
        public void ExcluirNotificacao(Lansazo.AlphaBook.Dominio.Compromisso compromisso) {
            base.Channel.ExcluirNotificacao(compromisso);
        }
        
        public System.Threading.Tasks.Task ExcluirNotificacaoAsync(Lansazo.AlphaBook.Dominio.Compromisso compromisso) {
            return base.Channel.ExcluirNotificacaoAsync(compromisso);
        }
        
        public Lansazo.AlphaBook.Dominio.DTO.UsuarioDto[] ListarConvidadosPorTermo(string termo) {
            return base.Channel.ListarConvidadosPorTermo(termo);
        }
        
        public System.Threading.Tasks.Task<Lansazo.AlphaBook.Dominio.DTO.UsuarioDto[]> ListarConvidadosPorTermoAsync(string termo) {
            return base.Channel.ListarConvidadosPorTermoAsync(termo);
        }
        
        public Lansazo.AlphaBook.Dominio.DTO.UsuarioDto[] ListarConvidadosPorCompromisso(int compromissoId) {
            return base.Channel.ListarConvidadosPorCompromisso(compromissoId);
        }
        
        public System.Threading.Tasks.Task<Lansazo.AlphaBook.Dominio.DTO.UsuarioDto[]> ListarConvidadosPorCompromissoAsync(int compromissoId) {
            return base.Channel.ListarConvidadosPorCompromissoAsync(compromissoId);
        }
    }
}
