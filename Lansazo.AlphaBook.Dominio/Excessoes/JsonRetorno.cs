using System.Collections.Generic;
using System.ServiceModel;
using Resource.Services.FaultContracts;
using Resource.Web.Controllers;

namespace Lansazo.AlphaBook.Dominio.Excessoes
{
    /// <summary>
    /// Retorno JSON de uma ação (Success), como Sucesso.
    /// </summary>
    public class JsonRetorno<T> : Sucesso<T>
    {
        public JsonRetorno(T success) : base(success)
        {
        }
    }

    /// <summary>
    /// Retorno JSON de uma ação que falhou por uma regra do domínio: Success e as mensagens da falha.
    /// </summary>
    public class JsonRetorno<T, TFalha> : Erro<T, IEnumerable<string>> where TFalha : FaultException<DomainFaultContract>
    {
        public JsonRetorno(T success, TFalha falha) : base(success, falha.Detail.Messages)
        {
        }
    }
}
