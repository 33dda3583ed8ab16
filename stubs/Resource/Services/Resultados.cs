// Stand-in for the JSON results of the maker's in-house framework (Resource.Services), written from
// their callers: the templates page's scripts read Success and, on failure, Messages.
using Resource.Web.Controllers;

namespace Resource.Services
{
    public class SucessoOut<T> : Sucesso<T>
    {
        public SucessoOut(T success) : base(success)
        {
        }
    }

    public class FalhaOut<T, TMensagens> : Erro<T, TMensagens>
    {
        public FalhaOut(T success, TMensagens messages) : base(success, messages)
        {
        }
    }
}
