namespace Lansazo.AlphaBook.ServicoCep {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="http://www.brasil01.com.br/wsdl/endereco/cep/consultar/v1", ConfigurationName="ServicoCep.ptBuscar")]
    public interface ptBuscar {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.brasil01.com.br/wsdl/cadastro/Cep/v1/Consultar", ReplyAction="*")]
        [System.ServiceModel.FaultContractAttribute(typeof(FalhaType), Action="http://www.brasil01.com.br/wsdl/cadastro/Cep/v1/Consultar", Name="Falha", Namespace="http://www.brasil01.com.br/xsd/global/v1")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        ConsultarResponse Consultar(ConsultarRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.brasil01.com.br/wsdl/cadastro/Cep/v1/Consultar", ReplyAction="*")]
        System.Threading.Tasks.Task<ConsultarResponse> ConsultarAsync(ConsultarRequest request);
    }
}
