using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.ServiceModel;
using Npgsql;
using Resource.Services.FaultContracts;

namespace Lansazo.AlphaBook.Servicos
{
    /// <summary>
    /// Base dos serviços: abre a conexão com o banco pela string de conexão "AlphaBook" da configuração.
    /// </summary>
    public abstract class ServicoBase : IDisposable
    {
        public const string NomeConexao = "AlphaBook";

        private static readonly string StringConexao = ConfigurationManager.ConnectionStrings[NomeConexao].ConnectionString;

        private NpgsqlConnection _conexao;

        protected NpgsqlConnection Conexao
        {
            get
            {
                if (_conexao == null)
                {
                    _conexao = new NpgsqlConnection(StringConexao);
                    _conexao.Open();
                }

                return _conexao;
            }
        }

        /// <summary>
        /// Lança a falha de domínio que os controllers tratam, quando houver mensagens.
        /// </summary>
        protected static void Validar(IEnumerable<string> mensagens)
        {
            var lista = mensagens.Where(m => m != null).ToList();

            if (lista.Count > 0)
                throw new FaultException<DomainFaultContract>(new DomainFaultContract(lista), string.Join(" ", lista));
        }

        public void Dispose()
        {
            if (_conexao != null)
            {
                _conexao.Dispose();
                _conexao = null;
            }
        }
    }
}
