using Dapper;
using Lansazo.AlphaBook.Dominio.DTO.Localizacao;

namespace Lansazo.AlphaBook.Servicos
{
    /// <summary>
    /// A cidade pelo id ou pelo nome (cidade base do usuário e consulta de CEP: J04, J05).
    /// </summary>
    public partial class ServicoLocalizacao
    {
        /// <summary>
        /// A cidade com esse id; null se não há.
        /// </summary>
        public CidadeDto ObterCidadeId(int cidadeId)
        {
            return Conexao.QuerySingleOrDefault<CidadeDto>("select id, nome from cidade where id = @cidadeId", new { cidadeId });
        }

        /// <summary>
        /// A cidade com esse nome (sem diferença de maiúsculas); sem ela, a cidade vazia (id 0).
        /// </summary>
        public CidadeDto ObterCidade(string nome)
        {
            return Conexao.QueryFirstOrDefault<CidadeDto>("select id, nome from cidade where lower(nome) = lower(@nome) order by id", new { nome })
                   ?? new CidadeDto();
        }
    }
}
