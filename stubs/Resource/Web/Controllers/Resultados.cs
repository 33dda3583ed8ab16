// Stand-in for the JSON results of the maker's in-house framework (Resource.Web.Controllers),
// written from their callers: the controllers answer the pages' scripts with them.
namespace Resource.Web.Controllers
{
    public class Sucesso<T>
    {
        public Sucesso(T success)
        {
            Success = success;
        }

        public T Success { get; set; }
    }

    public class Sucesso<T, TDado> : Sucesso<T>
    {
        public Sucesso(T success, TDado data) : base(success)
        {
            Data = data;
        }

        public TDado Data { get; set; }
    }

    public class Sucesso<T, TDado, TDado2> : Sucesso<T, TDado>
    {
        public Sucesso(T success, TDado data, TDado2 data2) : base(success, data)
        {
            Data2 = data2;
        }

        public TDado2 Data2 { get; set; }
    }

    /// <summary>
    /// Falha com as mensagens de validação.
    /// </summary>
    public class Erro<T, TMensagens> : Sucesso<T>
    {
        public Erro(T success, TMensagens messages) : base(success)
        {
            Messages = messages;
        }

        public TMensagens Messages { get; set; }
    }

    public class SucessoMensagem<T, TMensagem> : Sucesso<T>
    {
        public SucessoMensagem(T success, TMensagem message) : base(success)
        {
            Message = message;
        }

        public TMensagem Message { get; set; }
    }

    public class SucessoArray<T, TMensagens> : Erro<T, TMensagens>
    {
        public SucessoArray(T success, TMensagens messages) : base(success, messages)
        {
        }
    }
}
