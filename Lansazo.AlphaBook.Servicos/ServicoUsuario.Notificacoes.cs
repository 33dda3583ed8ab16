using System.Collections.Generic;
using System.Data;
using System.Linq;
using Dapper;
using Lansazo.AlphaBook.Dominio;
using Lansazo.AlphaBook.Dominio.DTO;
using Lansazo.AlphaBook.Dominio.Mensagens;

namespace Lansazo.AlphaBook.Servicos
{
    /// <summary>
    /// Notificações do usuário (J31): lembretes de compromissos (ServicoAgenda) e postagens com
    /// notificação (ServicoTimeline.Postar), com o estado de cada usuário (lida, excluída).
    /// </summary>
    public partial class ServicoUsuario
    {
        /// <summary>
        /// As notificações que @usuarioId, do departamento @departamentoId, vê: as dele, as do
        /// departamento e as de todos, já no seu momento, que não são dele mesmo nem excluídas.
        /// </summary>
        private const string FromNotificacoes =
            @" from notificacao n
               left join notificacao_usuario nu on nu.notificacao_id = n.id and nu.usuario_id = @usuarioId
               left join compromisso c on c.id = n.compromisso_id
               left join postagem p on p.id = n.postagem_id
               left join usuario a on a.id = n.autor_id
              where n.data <= localtimestamp and n.autor_id is distinct from @usuarioId and not coalesce(nu.excluida, false)
                and (n.usuario_id = @usuarioId or (n.usuario_id is null and coalesce(n.departamento_id, @departamentoId) = @departamentoId)) ";

        public int ObterQuantidadeNotificacoesNaoLidas(int usuarioId, long departamentoId)
        {
            return Conexao.ExecuteScalar<int>("select count(*)::int" + FromNotificacoes + "and not coalesce(nu.lida, false)",
                                              new { usuarioId, departamentoId });
        }

        /// <summary>
        /// Uma página das notificações, da mais nova para a mais antiga.
        /// </summary>
        public IEnumerable<NotificacaoDto> ListarNotificacoes(int usuarioId, long departamentoId, int pagina = 1)
        {
            var parametros = new DynamicParameters(new { usuarioId, departamentoId });

            return Conexao.Query<NotificacaoDto>(
                @"select n.id, n.data, coalesce(nu.lida, false) as Lida, n.compromisso_id as CompromissoId, n.postagem_id as PostagemId,
                         coalesce(c.assunto, p.titulo) as Titulo, coalesce(to_char(c.data_inicio, 'DD/MM/YYYY HH24:MI'), p.conteudo) as Texto,
                         a.nome || ' ' || coalesce(a.sobrenome, '') as NomeAutor,
                         (select count(*)::int from postagem_curtida x where x.postagem_id = n.postagem_id) as Curtidas,
                         exists (select 1 from postagem_curtida x where x.postagem_id = n.postagem_id and x.usuario_id = @usuarioId) as Curtiu" +
                FromNotificacoes + "order by n.data desc, n.id desc" + Paginar(parametros, pagina, null), parametros).ToList();
        }

        public void AlterarStatusNotificacaoParaLidaNaoLida(long notificacaoId, int usuarioId, bool lida)
        {
            GravarEstadoNotificacao(notificacaoId, usuarioId, lida, null);
        }

        public void ExcluirNotificacaoUsuario(int usuarioId, long notificacaoId)
        {
            GravarEstadoNotificacao(notificacaoId, usuarioId, null, true);
        }

        /// <summary>
        /// Grava o estado da notificação para o usuário; um valor nulo fica como estava.
        /// </summary>
        private void GravarEstadoNotificacao(long notificacaoId, int usuarioId, bool? lida, bool? excluida)
        {
            Conexao.Execute(
                @"insert into notificacao_usuario (notificacao_id, usuario_id, lida, excluida)
                  values (@notificacaoId, @usuarioId, coalesce(@lida, false), coalesce(@excluida, false))
                  on conflict (notificacao_id, usuario_id) do update
                     set lida = coalesce(@lida, notificacao_usuario.lida), excluida = coalesce(@excluida, notificacao_usuario.excluida)",
                new { notificacaoId, usuarioId, lida, excluida });
        }

        /// <summary>
        /// Curte (ou descurte) a postagem da notificação; devolve se descurtiu.
        /// </summary>
        public bool CurtirNotificacaoPost(bool curtir, int usuarioId, long notificacaoId)
        {
            var postagemId = Conexao.ExecuteScalar<long?>("select postagem_id from notificacao where id = @notificacaoId", new { notificacaoId });

            Validar(new[] { postagemId == null ? Post.PostagemNaoEncontrada : null });

            using (var timeline = new ServicoTimeline())
            {
                if (curtir)
                    timeline.CurtirPostagem(postagemId.Value, usuarioId);
                else
                    timeline.RemoverCurtir(postagemId.Value, usuarioId);
            }

            return !curtir;
        }

        /// <summary>
        /// Quantas curtidas tem a postagem da notificação.
        /// </summary>
        public int ObterQuantidadeCurtirNotificacao(long notificacaoId)
        {
            return Conexao.ExecuteScalar<int>(
                "select count(*)::int from postagem_curtida x join notificacao n on n.postagem_id = x.postagem_id where n.id = @notificacaoId",
                new { notificacaoId });
        }

        /// <summary>
        /// Notifica a quem a postagem se dirige (ServicoTimeline.Postar): os usuários específicos,
        /// o departamento ou, na pública, todos; o autor não.
        /// </summary>
        internal static void NotificarPostagem(IDbConnection conexao, IDbTransaction transacao, long postagemId)
        {
            conexao.Execute(
                @"insert into notificacao (usuario_id, departamento_id, autor_id, postagem_id, data)
                  select x.usuario_id, p.departamento_privacidade_id, p.usuario_id, p.id, p.data_publicacao
                    from postagem p
                    left join postagem_usuario x on x.postagem_id = p.id and p.privacidade_id = @especificos
                   where p.id = @postagemId",
                new { postagemId, especificos = Privacidade.UsuariosEspecificos }, transacao);
        }
    }
}
