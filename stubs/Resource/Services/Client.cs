// Stand-in for Resource.Services.Client<T> of the maker's in-house framework. The original opened
// a WCF channel to the back end; this one creates, in process, the class of the assembly
// Lansazo.AlphaBook.Servicos that implements T, and Dispose ends it.
using System;
using System.Linq;
using System.Reflection;

namespace Resource.Services
{
    public class Client<T> : IDisposable where T : class
    {
        public const string AssemblyServicos = "Lansazo.AlphaBook.Servicos";

        private static Type _implementacao;

        public Client()
        {
            Proxy = (T)Activator.CreateInstance(ObterImplementacao());
        }

        public T Proxy { get; private set; }

        private static Type ObterImplementacao()
        {
            if (_implementacao == null)
            {
                var tipo = Assembly.Load(AssemblyServicos).GetTypes()
                                   .FirstOrDefault(t => t.IsClass && !t.IsAbstract && typeof(T).IsAssignableFrom(t));

                if (tipo == null)
                    throw new InvalidOperationException(string.Format("Nenhuma classe de {0} implementa {1}.", AssemblyServicos, typeof(T).FullName));

                _implementacao = tipo;
            }

            return _implementacao;
        }

        public void Dispose()
        {
            var descartavel = Proxy as IDisposable;

            if (descartavel != null)
                descartavel.Dispose();

            Proxy = null;
        }
    }
}
