using System.Collections.Generic;
using System.Data;
using System.Linq;
using Dapper;
using Lansazo.AlphaBook.Dominio.DTO;
using Lansazo.AlphaBook.Dominio.Mensagens;

namespace Lansazo.AlphaBook.Servicos
{
    /// <summary>
    /// Projetos recebidos (os que uma passagem trouxe ao departamento e ainda não têm responsável)
    /// e projetos do departamento (J23, J24).
    /// </summary>
    public partial class ServicoProjeto
    {
        public IEnumerable<ProjetoDto> ListarProjetosRecebidos(int usuarioId, long departamentoId, int ordenacao, int tipo, int pagina, bool? cidadeAlvo,
                                                               string estados, string cidade, string idStatus, string termoBusca, int? tamanhoPagina)
        {
            var parametros = new DynamicParameters(new { usuarioId, departamentoId });

            return ListarProjetosFiltrados("p.usuario_responsavel_id is null", parametros, ordenacao, tipo, pagina, cidadeAlvo, estados, cidade, idStatus,
                                           termoBusca, tamanhoPagina);
        }

        /// <summary>
        /// Os projetos do departamento; idsProjetos (separados por vírgula) limita a esses.
        /// </summary>
        public IEnumerable<ProjetoDto> ListarProjetosDepartamento(int usuarioId, long departamentoId, int ordenacao, int tipo, int pagina, bool? cidadeAlvo,
                                                                  string estados, string cidade, string idStatus, string nomeProjeto, string idsProjetos,
                                                                  int? tamanhoPagina)
        {
            var parametros = new DynamicParameters(new { usuarioId, departamentoId });
            parametros.Add("ids", Lista(idsProjetos, long.Parse));

            return ListarProjetosFiltrados("(cast(@ids as bigint[]) is null or p.id = any(cast(@ids as bigint[])))", parametros, ordenacao, tipo, pagina,
                                           cidadeAlvo, estados, cidade, idStatus, nomeProjeto, tamanhoPagina);
        }

        /// <summary>
        /// Projetos do departamento pela condição dada e pelos filtros (nulos ou vazios não
        /// filtram): só cidades alvo, estados (siglas) e status (ids) separados por vírgula, parte
        /// do nome da cidade e termo no nome ou no código. Ordenação: 0 nome, 1 código, 2 cidade,
        /// 3 status, 4 responsável.
        /// </summary>
        private IEnumerable<ProjetoDto> ListarProjetosFiltrados(string condicao, DynamicParameters parametros, int ordenacao, int tipo, int pagina,
                                                                bool? cidadeAlvo, string estados, string cidade, string idStatus, string termo,
                                                                int? tamanhoPagina)
        {
            parametros.Add("cidadeAlvo", cidadeAlvo.GetValueOrDefault());
            parametros.Add("estados", Lista(estados, e => e));
            parametros.Add("status", Lista(idStatus, long.Parse));
            parametros.Add("cidade", string.IsNullOrWhiteSpace(cidade) ? null : cidade.Trim(), DbType.String);
            parametros.Add("termo", string.IsNullOrWhiteSpace(termo) ? null : termo.Trim(), DbType.String);

            var sql = SelectProjeto + "where p.departamento_id = @departamentoId and " + condicao + @"
                        and (not @cidadeAlvo or c.cidade_alvo)
                        and (cast(@estados as text[]) is null or c.uf_id = any(cast(@estados as text[])))
                        and (@cidade is null or c.nome ilike '%' || @cidade || '%')
                        and (cast(@status as bigint[]) is null or p.status_projeto_id = any(cast(@status as bigint[])))
                        and (@termo is null or (p.nome || ' ' || coalesce(p.codigo, '')) ilike '%' || @termo || '%')"
                      + Ordenar(ordenacao, tipo, "p.nome", "p.codigo", "c.nome", "s.nome", "r.nome") + ", p.id"
                      + Paginar(parametros, pagina, tamanhoPagina);

            return Conexao.Query<ProjetoDto>(sql, parametros).ToList();
        }

        /// <summary>
        /// Os itens não vazios do texto separado por vírgulas, convertidos; nenhum dá null.
        /// </summary>
        private static T[] Lista<T>(string texto, System.Func<string, T> converter)
        {
            var itens = (texto ?? "").Split(',').Select(i => i.Trim()).Where(i => i != "").Select(converter).ToArray();
            return itens.Length == 0 ? null : itens;
        }

        /// <summary>
        /// Faz do usuário (ativo e do departamento em que o projeto está) o responsável pelo
        /// projeto; o histórico de responsáveis registra quem atribuiu.
        /// </summary>
        public void AtualizarResponsavel(long projetoId, int usuarioResponsavelId, int usuarioId)
        {
            var departamentoId = Conexao.ExecuteScalar<long?>("select departamento_id from projeto where id = @projetoId", new { projetoId });
            var usuarioValido = Conexao.ExecuteScalar<bool>(
                "select exists (select 1 from usuario where id = @usuarioResponsavelId and departamento_id = @departamentoId and not inativo)",
                new { usuarioResponsavelId, departamentoId });

            Validar(new[]
            {
                departamentoId.HasValue ? null : string.Format(Comum.NaoEncontrado, "Projeto"),
                !departamentoId.HasValue || usuarioValido ? null : string.Format(Comum.NaoEncontrado, "Usuário ativo do departamento do projeto")
            });

            using (var transacao = Conexao.BeginTransaction())
            {
                var anterior = ObterValoresHistorico(projetoId, transacao);

                Conexao.Execute("update projeto set usuario_responsavel_id = @usuarioResponsavelId where id = @projetoId",
                                new { projetoId, usuarioResponsavelId }, transacao);

                RegistrarHistoricos(projetoId, anterior, usuarioId, transacao);
                transacao.Commit();
            }
        }
    }
}
