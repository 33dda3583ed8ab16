using System.Collections.Generic;
using System.Data;
using System.Linq;
using Dapper;
using Lansazo.AlphaBook.Dominio;
using Lansazo.AlphaBook.Dominio.DTO;

namespace Lansazo.AlphaBook.Servicos
{
    /// <summary>
    /// Projetos que se associam a uma postagem e as etapas que uma postagem marca (J32, J33).
    /// </summary>
    public partial class ServicoProjeto
    {
        /// <summary>
        /// O projeto como as listas o mostram; depois dele vêm o from e o JoinProjetoLista.
        /// </summary>
        internal const string SelectProjetoLista =
            @"select p.id, p.nome, p.codigo, s.nome as NomeStatus, c.nome as Cidade, c.uf_id as UfId,
                     coalesce(p.usuario_responsavel_id, 0) as UsuarioResponsavelId, r.nome || ' ' || coalesce(r.sobrenome, '') as NomeResponsavel";

        internal const string JoinProjetoLista =
            @" left join status_projeto s on s.id = p.status_projeto_id
               left join cidade c on c.id = p.cidade_id
               left join usuario r on r.id = p.usuario_responsavel_id ";

        /// <summary>
        /// O status que a etapa tem na linha do tempo do projeto (o que as postagens e a aprovação
        /// deram a ela; null: nenhum ainda).
        /// </summary>
        internal const string SelectStatusEtapaNoProjeto =
            "select status_etapa_id from linha_tempo_etapa where projeto_id = @projetoId and etapa_id = @etapaId";

        /// <summary>
        /// Projetos que ainda não estão na postagem nem entre os já escolhidos (associados), pelos
        /// filtros (ids separados por vírgula; nulos não filtram). Ordenação: 0 nome, 1 código,
        /// 2 cidade, 3 status.
        /// </summary>
        public IEnumerable<ProjetoDto> ListarProjetosDisponiveis(int usuarioId, int ordenacao, int tipo, int pagina, long postagemId, long? cidadeId, string estados, string status, string nome, string associados)
        {
            var parametros = new DynamicParameters(new
            {
                postagemId,
                cidadeId,
                estados = estados == null ? null : estados.Split(','),
                status = status == null ? null : status.Split(',').Select(long.Parse).ToArray(),
                associados = (associados ?? "").Split(new[] { ',' }, System.StringSplitOptions.RemoveEmptyEntries).Select(long.Parse).ToArray()
            });
            parametros.Add("nome", nome, DbType.String);

            var sql = SelectProjetoLista + " from projeto p" + JoinProjetoLista +
                @"where not exists (select 1 from postagem_projeto x where x.postagem_id = @postagemId and x.projeto_id = p.id)
                    and not p.id = any(@associados)
                    and (@cidadeId::bigint is null or p.cidade_id = @cidadeId)
                    and (@estados::text[] is null or c.uf_id = any(@estados))
                    and (@status::bigint[] is null or p.status_projeto_id = any(@status))
                    and (@nome is null or p.nome ilike '%' || @nome || '%')" +
                Ordenar(ordenacao, tipo, "p.nome", "p.codigo", "c.nome", "s.nome") +
                Paginar(parametros, pagina, null);

            return Conexao.Query<ProjetoDto>(sql, parametros);
        }

        /// <summary>
        /// Quem pode tirar o projeto da postagem: o responsável pelo projeto e os superiores dele,
        /// o autor da postagem e, se for administrador, o próprio usuário.
        /// </summary>
        public IEnumerable<int> ObterIdsResponsaveisDesassociarProjetoPost(long projetoId, long postagemId, int usuarioId)
        {
            return Conexao.Query<int>(
                @"with recursive superiores as (
                      select usuario_responsavel_id as id from projeto where id = @projetoId
                      union
                      select u.coordenador_id from usuario u join superiores s on u.id = s.id)
                  select id from superiores where id is not null
                  union select usuario_id from postagem where id = @postagemId
                  union select id from usuario where id = @usuarioId and administrador",
                new { projetoId, postagemId, usuarioId });
        }

        /// <summary>
        /// As etapas do departamento, cada uma com o status que tem no projeto (sem postagem que
        /// o tenha dado, 1: não se aplica).
        /// </summary>
        public IEnumerable<EtapaLinhaTempo> ListarEtapasPost(long projetoId, long departamentoId)
        {
            return ConsultarEtapasLinhaTempo("where e.departamento_id = @departamentoId order by e.id", new { projetoId, departamentoId });
        }
    }
}
