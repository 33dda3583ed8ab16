using System.ServiceModel;
using Resource.Services.FaultContracts;
using Resource.Web.Controllers;

namespace Lansazo.AlphaBook
{
    /// <summary>
    /// Resposta JSON de uma chamada dos scripts das páginas: Success diz se deu certo.
    /// </summary>
    public class AjaxSuccessResult<T> : Sucesso<T>
    {
        public AjaxSuccessResult(T success) : base(success)
        {
        }
    }

    /// <summary>
    /// Resposta JSON de sucesso com um dado (o id do que foi incluído, por exemplo).
    /// </summary>
    public class AjaxSuccessResult<T, TDado> : Sucesso<T, TDado>
    {
        public AjaxSuccessResult(T success, TDado data) : base(success, data)
        {
        }
    }

    /// <summary>
    /// Resposta JSON de sucesso com a mensagem para o usuário.
    /// </summary>
    public class LansazoJsonResult<T, TMensagem> : SucessoMensagem<T, TMensagem>
    {
        public LansazoJsonResult(T success, TMensagem message) : base(success, message)
        {
        }
    }

    /// <summary>
    /// Resposta JSON de falha com as mensagens: as de validação, quando vem a falha de domínio.
    /// </summary>
    public class AjaxFailureResult<T, TMensagens> : Erro<T, object>
    {
        public AjaxFailureResult(T success, TMensagens messages)
            : base(success, messages is FaultException<DomainFaultContract> ? (messages as FaultException<DomainFaultContract>).Detail.Messages : (object)messages)
        {
        }
    }
}
