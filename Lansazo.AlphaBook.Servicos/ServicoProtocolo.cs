/*
 * Stores and reads protocols and the catalogue of protocol statuses with Dapper SQL on the Conexao
 * connection inherited from ServicoBase. Listings and lookups share SelectProtocolo, which takes
 * the subject and author from the protocol's earliest post. Listings of parent protocols keep only
 * those with a post the user can see (ServicoTimeline.PostagemVisivel), and
 * ListarProtocolosProjeto then loads each one's children with ListarFilhos. Incluir needs
 * ServicoTimeline.Postar to create the first post before the protocol row is inserted and linked
 * to it.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Dapper;
using Lansazo.AlphaBook.Dominio;
using Lansazo.AlphaBook.Dominio.DTO;
using Lansazo.AlphaBook.Dominio.Mensagens;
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
            // The term is wrapped in % so ilike matches it anywhere in the name: "ab" becomes
            // "%ab%". A null or empty term gives "%%", which matches every non-null name.
            var parametros = new DynamicParameters(new { termo = "%" + (termo ?? "") + "%" });

            // Ordenar picks the column by the ordenacao index (0 nome, 1 descricao). Paginar gets
            // the same parametros object that the query later receives, and a null page size.
            var sql = "select id, nome, descricao from status_protocolo where nome ilike @termo"
                      + Ordenar(ordenacao, tipo, "nome", "descricao")
                      + Paginar(parametros, pagina, null);

            // ToList runs the query here, so the connection is not read after the method returns.
            return Conexao.Query<StatusProtocoloDto>(sql, parametros).ToList();
        }

        public StatusProtocoloDto ObterStatusProtocolo(long statusId)
        {
            // Returns null when no status has this id.
            return Conexao.QueryFirstOrDefault<StatusProtocoloDto>("select id, nome, descricao from status_protocolo where id = @statusId", new { statusId });
        }

        public void SalvarStatusProtocolo(StatusProtocolo status)
        {
            Validar(new[] { Obrigatorio(status.Nome, "Nome") });

            // An Id of 0 marks a new status. Any other Id updates that row, and an unknown Id
            // changes nothing.
            if (status.Id == 0)
                Conexao.Execute("insert into status_protocolo (nome, descricao) values (@Nome, @Descricao)", status);
            else
                Conexao.Execute("update status_protocolo set nome = @Nome, descricao = @Descricao where id = @Id", status);
        }

        public void ExcluirStatusProtocolo(StatusProtocolo status)
        {
            // Only Id is sent, so the other fields of the argument are ignored.
            Conexao.Execute("delete from status_protocolo where id = @Id", new { status.Id });
        }

        public IEnumerable<StatusProtocoloDto> ListarStatusProtocolo()
        {
            return Conexao.Query<StatusProtocoloDto>("select id, nome, descricao from status_protocolo order by nome").ToList();
        }

        /// <summary>
        /// O protocolo com o assunto e o autor da sua primeira postagem e o responsável pelo projeto.
        /// </summary>
        private const string SelectProtocolo =
            @"select pr.id, pr.numero as NumeroProtocolo, pr.data_abertura as DataAbertura, pr.orgao, pr.requerente, pr.observacoes,
                     pr.status_protocolo_id as StatusProtocoloId, s.nome as Status, pr.protocolo_pai_id as ProtocoloPaiId,
                     pr.projeto_id as ProjetoId, pp.titulo as Assunto, coalesce(pp.usuario_id, pr.usuario_id) as UsuarioDonoPostagemId,
                     coalesce(pj.usuario_responsavel_id, 0) as UsuarioDonoProjetoId
                from protocolo pr
                join status_protocolo s on s.id = pr.status_protocolo_id
                join projeto pj on pj.id = pr.projeto_id
                left join lateral (select x.titulo, x.usuario_id from postagem x where x.protocolo_id = pr.id order by x.id limit 1) pp on true ";

        /// <summary>
        /// O protocolo tem uma postagem que o usuário vê (ServicoTimeline.PostagemVisivel).
        /// </summary>
        private const string ProtocoloVisivel =
            " exists (select 1 from postagem p where p.protocolo_id = pr.id and " + ServicoTimeline.PostagemVisivel + ") ";

        /// <summary>
        /// Os protocolos do projeto (sem pai) que o usuário vê, paginados, cada um com os seus
        /// filhos; filtra os ids de status e de protocolos (separados por vírgula) e o termo no
        /// número, órgão, requerente ou assunto. Ordenação: 0 data de abertura, 1 número, 2 órgão,
        /// 3 status.
        /// </summary>
        public IEnumerable<ProtocoloDto> ListarProtocolosProjeto(int ordenacao, int tipo, int pagina, long usuarioId, long departamentoId, long? projetoId, string status, string termo, string idsProtocolos, int tamanhoPagina)
        {
            // usuarioId and departamentoId are not used by the filters here. They fill the
            // placeholders inside ProtocoloVisivel.
            var parametros = new DynamicParameters(new { usuarioId, departamentoId, projetoId });
            // "3,7" becomes [3, 7]. Null or empty gives a null array, which turns the status
            // filter off. An item that is not a number makes long.Parse throw a FormatException.
            parametros.Add("status", string.IsNullOrEmpty(status) ? null : status.Split(',').Select(long.Parse).ToArray());
            parametros.Add("ids", string.IsNullOrEmpty(idsProtocolos) ? null : idsProtocolos.Split(',').Select(long.Parse).ToArray());
            // The explicit string type keeps a null termo typed, so "@termo is null" can be
            // evaluated.
            parametros.Add("termo", termo, DbType.String);

            // Each optional filter has the form "value is null or condition", so a null value
            // disables it. The casts give PostgreSQL a type for null arrays. Ordering indexes are
            // 0 opening date, 1 number, 2 órgão, 3 status name.
            var sql = SelectProtocolo + "where pr.protocolo_pai_id is null and" + ProtocoloVisivel +
                      @"and (@projetoId::bigint is null or pr.projeto_id = @projetoId)
                        and (cast(@status as bigint[]) is null or pr.status_protocolo_id = any(cast(@status as bigint[])))
                        and (cast(@ids as bigint[]) is null or pr.id = any(cast(@ids as bigint[])))
                        and (@termo is null or concat_ws(' ', pr.numero, pr.orgao, pr.requerente, pp.titulo) ilike '%' || @termo || '%')"
                      + Ordenar(ordenacao, tipo, "pr.data_abertura", "pr.numero", "pr.orgao", "s.nome")
                      + Paginar(parametros, pagina, tamanhoPagina);

            var protocolos = Conexao.Query<ProtocoloDto>(sql, parametros).ToList();
            // Runs one extra query per protocol on the page. The children come without the
            // visibility or search filters.
            protocolos.ForEach(p => p.Filhos = ListarFilhos(p.Id));
            return protocolos;
        }

        private List<ProtocoloDto> ListarFilhos(long protocoloId)
        {
            // Opening date orders the children, and id breaks ties between equal dates.
            return Conexao.Query<ProtocoloDto>(SelectProtocolo + "where pr.protocolo_pai_id = @protocoloId order by pr.data_abertura, pr.id",
                                               new { protocoloId }).ToList();
        }

        /// <summary>
        /// O protocolo; com filhos, também os protocolos filhos dele.
        /// </summary>
        public ProtocoloDto ObterProtocolo(long protocoloId, bool filhos)
        {
            // The lateral join returns at most one post per protocol, so at most one row matches
            // the id. A missing id gives null.
            var protocolo = Conexao.QuerySingleOrDefault<ProtocoloDto>(SelectProtocolo + "where pr.id = @protocoloId", new { protocoloId });

            // Children are loaded only when asked for and the protocol exists.
            if (protocolo != null && filhos)
                protocolo.Filhos = ListarFilhos(protocoloId);

            return protocolo;
        }

        /// <summary>
        /// Os protocolos do projeto que podem ser pai de outro: os que não têm pai e o usuário vê.
        /// </summary>
        public IEnumerable<ProtocoloDto> ListarProtocolosPai(int usuarioId, long departamentoId, long projetoId)
        {
            // Only top-level protocols are offered as parents, so a child never gets a child of
            // its own here. They are sorted by number.
            return Conexao.Query<ProtocoloDto>(SelectProtocolo + "where pr.protocolo_pai_id is null and pr.projeto_id = @projetoId and" + ProtocoloVisivel +
                                               "order by pr.numero", new { usuarioId, departamentoId, projetoId }).ToList();
        }

        private static IEnumerable<string> ValidarProtocolo(Protocolo protocolo)
        {
            // Each rule yields its message, or null when it passes, for Validar. The protocol
            // number is checked only in Incluir, because Editar does not change it.
            return new[]
            {
                protocolo.DataAbertura == default(DateTime) ? string.Format(Comum.DeveSerPreenchida, "Data de abertura") : null,
                Obrigatorio(protocolo.Orgao, "Órgão"),
                protocolo.Status == null || protocolo.Status.Id == 0 ? string.Format(Comum.DeveSerSelecionado, "Status") : null
            };
        }

        /// <summary>
        /// Inclui o protocolo com a sua primeira postagem (a do projeto principal dela), que é
        /// gravada pela linha do tempo e ligada a ele como postagem de protocolo. Devolve o id.
        /// </summary>
        public long Incluir(Protocolo protocolo)
        {
            // The number is required only when the protocol is created.
            Validar(new[] { Obrigatorio(protocolo.NumeroProtocolo, "Número do protocolo") }.Concat(ValidarProtocolo(protocolo)));

            long postagemId;

            // The timeline service is disposed as soon as the post is saved. Postar commits the
            // post before the transaction below begins.
            using (var timeline = new ServicoTimeline())
            {
                postagemId = timeline.Postar(protocolo.Postagem);
            }

            using (var transacao = Conexao.BeginTransaction())
            {
                // The project comes from the post, not from the protocol. The number is trimmed,
                // so " 123 " is stored as "123". The "returning id" clause yields the new key.
                var id = Conexao.ExecuteScalar<long>(
                    @"insert into protocolo (projeto_id, numero, data_abertura, orgao, requerente, observacoes, status_protocolo_id, protocolo_pai_id, usuario_id)
                      values (@ProjetoId, @NumeroProtocolo, @DataAbertura, @Orgao, @Requerente, @Observacoes, @statusId, @ProtocoloPaiId, @usuarioId)
                      returning id",
                    new
                    {
                        protocolo.Postagem.ProjetoId,
                        NumeroProtocolo = protocolo.NumeroProtocolo.Trim(),
                        protocolo.DataAbertura,
                        protocolo.Orgao,
                        protocolo.Requerente,
                        protocolo.Observacoes,
                        statusId = protocolo.Status.Id,
                        protocolo.ProtocoloPaiId,
                        usuarioId = protocolo.Usuario.Id
                    }, transacao);

                // Links the first post to the new protocol and marks it as a protocol post. This
                // happens in the same transaction as the insert.
                Conexao.Execute("update postagem set protocolo_id = @id, tipo = @tipo where id = @postagemId",
                                new { id, tipo = (int)TipoPostagem.Protocolo, postagemId }, transacao);

                // The commit is needed: disposing an uncommitted transaction rolls back both the
                // insert and the link.
                transacao.Commit();
                return id;
            }
        }

        /// <summary>
        /// Altera os dados do protocolo (o número e as postagens ficam).
        /// </summary>
        public void Editar(Protocolo protocolo)
        {
            Validar(ValidarProtocolo(protocolo));

            // The number is left out of the update, so it stays as it was when the protocol was
            // created.
            Conexao.Execute(
                @"update protocolo set data_abertura = @DataAbertura, orgao = @Orgao, requerente = @Requerente, observacoes = @Observacoes,
                         status_protocolo_id = @statusId, protocolo_pai_id = @ProtocoloPaiId
                   where id = @Id",
                new { protocolo.Id, protocolo.DataAbertura, protocolo.Orgao, protocolo.Requerente, protocolo.Observacoes, statusId = protocolo.Status.Id, protocolo.ProtocoloPaiId });
        }

        /// <summary>
        /// Exclui o protocolo com as suas postagens (os filhos ficam sem pai). Excluem o
        /// administrador, o responsável pelo projeto, o autor da primeira postagem e um superior dele.
        /// </summary>
        public void ExcluirProtocolo(Protocolo protocolo)
        {
            // Loads the project owner and first-post author without the children.
            var dados = ObterProtocolo(protocolo.Id, false);
            // Value throws InvalidOperationException when the request has no user id.
            var usuarioId = protocolo.Usuario.Id.Value;

            // Stops here when the protocol does not exist; the owner checks below read its data.
            Validar(new[] { dados == null ? string.Format(Comum.NaoEncontrado, "Protocolo") : null });

            bool excluiQualquer;
            // The permission service is disposed right after the check.
            using (var usuarios = new ServicoUsuario())
                excluiQualquer = usuarios.UsuarioPossuiPermissao(usuarioId, Secao.Protocolo, Funcionalidade.Protocolo, Acao.ExcluirQualquerPostagemNoProtocolo);

            // The tests short-circuit in order, so the administrator query runs only when every
            // earlier test fails. For example, the project owner passes at the second test with no
            // extra query.
            Validar(new[]
            {
                excluiQualquer || usuarioId == dados.UsuarioDonoProjetoId || usuarioId == dados.UsuarioDonoPostagemId || SuperiorDe(dados.UsuarioDonoPostagemId, usuarioId)
                || Conexao.ExecuteScalar<bool>("select exists (select 1 from usuario where id = @usuarioId and administrador)", new { usuarioId })
                    ? null : Post.SemPermissaoExcluir
            });

            // Deletes by the id from the request.
            Conexao.Execute("delete from protocolo where id = @Id", new { protocolo.Id });
        }
    }
}
