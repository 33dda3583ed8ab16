using System.Collections.Generic;
using System.Linq;
using Dapper;
using Lansazo.AlphaBook.Dominio;
using Lansazo.AlphaBook.Dominio.DTO;
using Lansazo.AlphaBook.Servicos.Contratos;

namespace Lansazo.AlphaBook.Servicos
{
    public class ServicoProtocolo : ServicoBase, IServicoProtocolo
    {
        /// <summary>
        /// Status de protocolo cujo nome contém o termo (vazio: todos). Ordenação: 0 nome, 1 descrição.
        /// </summary>
        public IEnumerable<StatusProtocoloDto> ListarStatusProtocolo(int ordenacao, int tipo, int pagina, string termo)
        {
            var parametros = new DynamicParameters(new { termo = "%" + (termo ?? "") + "%" });

            var sql = "select id, nome, descricao from status_protocolo where nome ilike @termo"
                      + Ordenar(ordenacao, tipo, "nome", "descricao")
                      + Paginar(parametros, pagina, null);

            return Conexao.Query<StatusProtocoloDto>(sql, parametros).ToList();
        }

        public StatusProtocoloDto ObterStatusProtocolo(long statusId)
        {
            return Conexao.QueryFirstOrDefault<StatusProtocoloDto>("select id, nome, descricao from status_protocolo where id = @statusId", new { statusId });
        }

        public void SalvarStatusProtocolo(StatusProtocolo status)
        {
            Validar(new[] { Obrigatorio(status.Nome, "Nome") });

            if (status.Id == 0)
                Conexao.Execute("insert into status_protocolo (nome, descricao) values (@Nome, @Descricao)", status);
            else
                Conexao.Execute("update status_protocolo set nome = @Nome, descricao = @Descricao where id = @Id", status);
        }

        public void ExcluirStatusProtocolo(StatusProtocolo status)
        {
            Conexao.Execute("delete from status_protocolo where id = @Id", new { status.Id });
        }
    }
}
