using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Dapper;
using Lansazo.AlphaBook.Dominio;
using Lansazo.AlphaBook.Dominio.DTO;
using Lansazo.AlphaBook.Dominio.DTO.Projeto;
using Lansazo.AlphaBook.Dominio.Mensagens;
using Lansazo.AlphaBook.Servicos.Contratos;

namespace Lansazo.AlphaBook.Servicos
{
    public partial class ServicoTimeline : ServicoBase, IServicoTimeline
    {
        /// <summary>
        /// A postagem como a linha do tempo a mostra, vista pelo usuário @usuarioId (curtiu, é
        /// administrador). UsuarioDonoId é o responsável pelo projeto principal.
        /// </summary>
        private static readonly string SelectPostagem =
            @"select p.id, p.titulo as TituloPostagem, p.conteudo as Postagem, p.data_publicacao as DataPublicacao,
                     p.data_retroativa as Retroativa, p.data_lembrete as Lembrete, p.notificacao, p.marco as LinhaTempo, p.tipo,
                     p.usuario_id as UsuarioDonoPostagemId, coalesce(pr.usuario_responsavel_id, 0) as UsuarioDonoId,
                     u.nome || ' ' || coalesce(u.sobrenome, '') as NomeCompleto, d.nome as Departamento,
                     p.privacidade_id as PrivacidadeId, pv.nome as Privacidade,
                     coalesce(p.departamento_privacidade_id, 0) as DepartamentoPrivacidadeId, dp.nome as DepartamentoPrivacidade,
                     array(select x.usuario_id from postagem_usuario x where x.postagem_id = p.id) as UsuariosEspecificosIds,
                     coalesce(pp.projeto_id, 0) as ProjetoId, pr.nome as NomeProjeto,
                     (select count(*)::int from postagem_projeto x where x.postagem_id = p.id) as ProjetosAssociados,
                     c.curtidas as Curtidas, c.curtidas as QuantidadeCurtir,
                     exists (select 1 from postagem_curtida x where x.postagem_id = p.id and x.usuario_id = @usuarioId) as Curtiu,
                     (select count(*) from arquivo a where " + ServicoArquivo.AnexosDaPostagem("p.id") + @") as Anexos,
                     coalesce(p.latitude, 0) as Latitude, coalesce(p.longitude, 0) as Longitude, p.contato_id as ContatoId,
                     p.etapa_id as EtapaId, e.nome as EtapaNome, p.status_etapa_de_id as StatusEtapaDeId, p.status_etapa_para_id as StatusEtapaParaId,
                     exists (select 1 from usuario x where x.id = @usuarioId and x.administrador) as Administrador
                from postagem p
                join usuario u on u.id = p.usuario_id
                join departamento d on d.id = u.departamento_id
                join privacidade pv on pv.id = p.privacidade_id
                left join departamento dp on dp.id = p.departamento_privacidade_id
                left join postagem_projeto pp on pp.postagem_id = p.id and pp.principal
                left join projeto pr on pr.id = pp.projeto_id
                left join etapa e on e.id = p.etapa_id
                left join lateral (select count(*)::int as curtidas from postagem_curtida x where x.postagem_id = p.id) c on true ";

        /// <summary>
        /// A postagem p é vista pelo usuário @usuarioId do departamento @departamentoId: é dele, é
        /// pública, é do departamento dele ou dirigida a ele.
        /// </summary>
        internal const string PostagemVisivel =
            @"(p.usuario_id = @usuarioId or p.privacidade_id = 1
               or (p.privacidade_id = 3 and p.departamento_privacidade_id = @departamentoId)
               or (p.privacidade_id = 5 and exists (select 1 from postagem_usuario x where x.postagem_id = p.id and x.usuario_id = @usuarioId)))";

        /// <summary>
        /// As postagens do filtro dado (com o SelectPostagem; os parâmetros levam usuarioId).
        /// </summary>
        internal IEnumerable<PostagemDto> Consultar(string filtro, object parametros)
        {
            return Conexao.Query<PostagemDto>(SelectPostagem + filtro, parametros);
        }

        /// <summary>
        /// As opções de privacidade (tabela de referência), pelo código.
        /// </summary>
        public IEnumerable<Privacidade> ListarPrivacidade()
        {
            return Conexao.Query<Privacidade>("select id, nome from privacidade order by id");
        }

        /// <summary>
        /// Postagens que o usuário vê (as suas, as públicas, as do seu departamento e as dirigidas
        /// a ele), da mais nova para a mais antiga: antes da postagem id, com o termo no título ou
        /// no texto, do projeto dado; no máximo Top (null: todas).
        /// </summary>
        public IEnumerable<PostagemDto> ListarPostsTimelineHome(int usuarioId, long departamentoId, long? id, string termo, long? projetoId, int? Top = null)
        {
            return ListarPostsVisiveis("", new { usuarioId, departamentoId, id, projetoId, Top }, termo);
        }

        /// <summary>
        /// As postagens de ListarPostsTimelineHome com mais um filtro (os valores levam usuarioId,
        /// departamentoId, id, projetoId e Top).
        /// </summary>
        internal IEnumerable<PostagemDto> ListarPostsVisiveis(string filtro, object valores, string termo)
        {
            var parametros = new DynamicParameters(valores);
            parametros.Add("termo", termo, DbType.String);

            return Consultar(
                "where " + PostagemVisivel + @"
                    and (@id::bigint is null or p.id < @id)
                    and (@termo is null or (coalesce(p.titulo, '') || ' ' || coalesce(p.conteudo, '')) ilike '%' || @termo || '%')
                    and (@projetoId::bigint is null or exists (select 1 from postagem_projeto x where x.postagem_id = p.id and x.projeto_id = @projetoId))" + filtro + @"
                  order by p.id desc
                  limit @Top", parametros);
        }

        /// <summary>
        /// As postagens do projeto que o usuário vê.
        /// </summary>
        public IEnumerable<PostagemDto> ListarPostsTimelineProjeto(long projetoId, long? id, int usuarioId, long departamentoId, string termo, int? Top = null)
        {
            return ListarPostsTimelineHome(usuarioId, departamentoId, id, termo, projetoId, Top);
        }

        /// <summary>
        /// Nomes dos usuários a que a postagem é dirigida.
        /// </summary>
        public IEnumerable<string> ListarUsuariosEspecificos(long postagemId)
        {
            return Conexao.Query<string>(
                @"select u.nome || ' ' || coalesce(u.sobrenome, '') from postagem_usuario x join usuario u on u.id = x.usuario_id
                   where x.postagem_id = @postagemId order by u.nome", new { postagemId });
        }

        /// <summary>
        /// Alteram a postagem o administrador e o seu autor.
        /// </summary>
        public bool PodeAlterar(long postagemId, int usuarioId, bool administrador)
        {
            return administrador || Conexao.ExecuteScalar<bool>(
                "select exists (select 1 from postagem where id = @postagemId and usuario_id = @usuarioId)", new { postagemId, usuarioId });
        }

        /// <summary>
        /// Grava a postagem com os seus projetos (o principal e os associados) e os usuários a que
        /// ela é dirigida; a postagem de uma etapa guarda o status que a etapa tinha no projeto
        /// principal e dá a ela o novo (a que conclui a etapa a deixa aguardando aprovação).
        /// Devolve o id.
        /// </summary>
        public long Postar(Postagem postagem)
        {
            var privacidadeId = postagem.Privacidade == null ? null : postagem.Privacidade.Id;
            var usuarios = (postagem.UsuariosEspecificos ?? Enumerable.Empty<Usuario>()).Select(u => u.Id).Where(u => u > 0).Distinct().ToList();

            Validar(new[]
            {
                Obrigatorio(postagem.Conteudo, "Postagem"),
                privacidadeId.GetValueOrDefault() == 0 ? string.Format(Comum.DeveSerSelecionado, "Confidencialidade") : null,
                privacidadeId == Privacidade.Departamento && (postagem.DepartamentoPrivacidade == null || postagem.DepartamentoPrivacidade.Id == 0) ? string.Format(Comum.DeveSerSelecionado, "Departamento") : null,
                privacidadeId == Privacidade.UsuariosEspecificos && usuarios.Count == 0 ? string.Format(Comum.DeveSerSelecionado, "Usuários") : null
            });

            var projetos = (postagem.Projetos ?? new List<DadosProjeto>()).Where(p => p.Id > 0).GroupBy(p => p.Id).Select(g => g.First()).ToList();
            var principal = projetos.FirstOrDefault(p => p.Principal);
            var etapaId = postagem.Etapa == null ? (long?)null : postagem.Etapa.Id;

            var parametros = new
            {
                postagem.Titulo,
                postagem.Conteudo,
                usuarioId = postagem.Usuario.Id,
                privacidadeId,
                departamentoId = privacidadeId == Privacidade.Departamento ? postagem.DepartamentoPrivacidade.Id : (long?)null,
                postagem.Marco,
                postagem.DataRetroativa,
                postagem.DataLembrete,
                postagem.Notificacao,
                postagem.Latitude,
                postagem.Longitude,
                tipo = (int?)postagem.Tipo,
                postagem.IdProtocolo,
                postagem.ContatoId,
                etapaId,
                postagem.EtapaConcluida,
                statusDe = principal == null || etapaId == null ? null : StatusEtapaNoProjeto(principal.Id, etapaId.Value),
                statusPara = postagem.StatusEtapaPara == null ? (long?)null : postagem.StatusEtapaPara.Id
            };

            using (var transacao = Conexao.BeginTransaction())
            {
                var id = Conexao.ExecuteScalar<long>(
                    @"insert into postagem (titulo, conteudo, usuario_id, privacidade_id, departamento_privacidade_id, marco, data_retroativa, data_lembrete,
                                            notificacao, latitude, longitude, tipo, protocolo_id, contato_id, etapa_id, etapa_concluida,
                                            status_etapa_de_id, status_etapa_para_id)
                      values (@Titulo, @Conteudo, @usuarioId, @privacidadeId, @departamentoId, @Marco, @DataRetroativa, @DataLembrete,
                              @Notificacao, @Latitude, @Longitude, @tipo, @IdProtocolo, @ContatoId, @etapaId, @EtapaConcluida, @statusDe, @statusPara)
                      returning id", parametros, transacao);

                Conexao.Execute("insert into postagem_projeto (postagem_id, projeto_id, principal) values (@id, @Id, @Principal)",
                                projetos.Select(p => new { id, p.Id, p.Principal }), transacao);

                if (privacidadeId == Privacidade.UsuariosEspecificos)
                    Conexao.Execute("insert into postagem_usuario (postagem_id, usuario_id) values (@id, @usuarioId)",
                                    usuarios.Select(u => new { id, usuarioId = u }), transacao);

                if (principal != null && etapaId != null)
                    ServicoProjeto.GravarStatusEtapa(Conexao, principal.Id, etapaId.Value, postagem.EtapaConcluida ? (long)StatusEtapaEnum.AguardandoAprovacao : parametros.statusPara, transacao);

                if (postagem.Notificacao)
                    ServicoUsuario.NotificarPostagem(Conexao, transacao, id);

                transacao.Commit();
                return id;
            }
        }

        /// <summary>
        /// O status que a etapa tem no projeto: o último que uma postagem da etapa deu a ela.
        /// </summary>
        internal long? StatusEtapaNoProjeto(long projetoId, long etapaId)
        {
            return Conexao.ExecuteScalar<long?>(ServicoProjeto.SelectStatusEtapaNoProjeto, new { projetoId, etapaId });
        }

        /// <summary>
        /// A primeira postagem do protocolo, de que as seguintes levam a privacidade.
        /// </summary>
        public PostagemDto ObterPrimeiroPostProtocolo(long protocoloId, int usuarioId)
        {
            return Consultar("where p.protocolo_id = @protocoloId order by p.id limit 1", new { protocoloId, usuarioId }).FirstOrDefault();
        }

        public PostagemDto ObterPost(long postagemId, int? usuarioId = null)
        {
            return Consultar("where p.id = @postagemId", new { postagemId, usuarioId }).FirstOrDefault();
        }

        /// <summary>
        /// Os projetos da postagem, o principal primeiro.
        /// </summary>
        public IEnumerable<ProjetoDto> ListarProjetosAssociados(long postagemId, int usuarioId)
        {
            return Conexao.Query<ProjetoDto>(ServicoProjeto.SelectProjetoLista +
                @", pp.principal from projeto p join postagem_projeto pp on pp.projeto_id = p.id and pp.postagem_id = @postagemId" +
                ServicoProjeto.JoinProjetoLista + " order by pp.principal desc, p.nome", new { postagemId });
        }

        public void AssociarProjetosPost(long postagemId, IEnumerable<long> projetos, int usuarioId)
        {
            Conexao.Execute("insert into postagem_projeto (postagem_id, projeto_id) values (@postagemId, @projetoId) on conflict do nothing",
                            projetos.Distinct().Select(projetoId => new { postagemId, projetoId }));
        }

        /// <summary>
        /// Tira os projetos da postagem; o principal fica.
        /// </summary>
        public void DesassociarProjetosPost(long postagemId, IEnumerable<long> projetos)
        {
            var ids = projetos.ToArray();

            Validar(new[]
            {
                Conexao.ExecuteScalar<bool>("select exists (select 1 from postagem_projeto where postagem_id = @postagemId and projeto_id = any(@ids) and principal)",
                                            new { postagemId, ids })
                    ? Post.ProjetoPrincipalNaoPodeSerDesassociado : null
            });

            Conexao.Execute("delete from postagem_projeto where postagem_id = @postagemId and projeto_id = any(@ids)", new { postagemId, ids });
        }

        /// <summary>
        /// Grava a posição (latitude e longitude) da postagem.
        /// </summary>
        public void AtualizarPostagem(Postagem postagem)
        {
            Conexao.Execute("update postagem set latitude = @Latitude, longitude = @Longitude where id = @Id", new { postagem.Id, postagem.Latitude, postagem.Longitude });
        }

        public void AtualizarMarcoPostagem(Postagem postagem)
        {
            Conexao.Execute("update postagem set marco = @Marco where id = @Id", new { postagem.Id, postagem.Marco });
        }

        /// <summary>
        /// Liga a postagem (pública) a uma etapa da linha do tempo, como marco; a que conclui a
        /// etapa a deixa aguardando aprovação no projeto da postagem.
        /// </summary>
        public void AlterarEtapaPost(Postagem postagem)
        {
            var etapaId = postagem.Etapa == null ? 0 : postagem.Etapa.Id;

            Validar(new[]
            {
                etapaId == 0 ? string.Format(Comum.DeveSerSelecionado, "Etapa") : null,
                Conexao.ExecuteScalar<bool>("select exists (select 1 from postagem where id = @Id and privacidade_id <> @publica)",
                                            new { postagem.Id, publica = (int)PostagemPrivacidade.Publica })
                    ? Post.EtapaSomentePostagemPublica : null
            });

            using (var transacao = Conexao.BeginTransaction())
            {
                Conexao.Execute("update postagem set etapa_id = @etapaId, etapa_concluida = @EtapaConcluida, marco = @Marco where id = @Id",
                                new { postagem.Id, etapaId, postagem.EtapaConcluida, postagem.Marco }, transacao);

                if (postagem.EtapaConcluida)
                    ServicoProjeto.GravarStatusEtapa(Conexao, postagem.ProjetoId, etapaId, (long)StatusEtapaEnum.AguardandoAprovacao, transacao);

                transacao.Commit();
            }
        }

        public PostagemDto CurtirPostagem(long postagemId, int usuarioId)
        {
            Validar(new[] { ObterPost(postagemId) == null ? Post.PostagemNaoEncontrada : null });

            Conexao.Execute("insert into postagem_curtida (postagem_id, usuario_id) values (@postagemId, @usuarioId) on conflict do nothing", new { postagemId, usuarioId });
            return ObterPost(postagemId, usuarioId);
        }

        public PostagemDto RemoverCurtir(long postagemId, int usuarioId)
        {
            Conexao.Execute("delete from postagem_curtida where postagem_id = @postagemId and usuario_id = @usuarioId", new { postagemId, usuarioId });
            return ObterPost(postagemId, usuarioId) ?? new PostagemDto { Id = postagemId };
        }

        /// <summary>
        /// Exclui a postagem quando a regra de exclusão (Postagem.PodeExcluir) deixa o usuário.
        /// </summary>
        public void ExcluirPostagem(long postagemId, int usuarioId)
        {
            var post = ObterPost(postagemId, usuarioId);

            Validar(new[] { post == null ? Post.PostagemNaoEncontrada : null });
            Validar(new[]
            {
                new Postagem().PodeExcluir(SuperiorDe(post.UsuarioDonoPostagemId, usuarioId), post.Administrador, usuarioId, post.UsuarioDonoId,
                                           post.UsuarioDonoPostagemId, post.Tipo, post.DataPublicacao)
                    ? null : Post.SemPermissaoExcluir
            });

            Conexao.Execute("delete from postagem where id = @postagemId", new { postagemId });
        }

        /// <summary>
        /// As postagens do protocolo (o andamento dele), da primeira à última.
        /// </summary>
        public IEnumerable<PostagemDto> ListarPostsProtocolo(long protocoloId, int usuarioId)
        {
            return Consultar("where p.protocolo_id = @protocoloId order by p.id", new { protocoloId, usuarioId }).ToList();
        }

        public IEnumerable<UsuarioDto> ListarCurtidores(long postagemId)
        {
            return Conexao.Query<UsuarioDto>(ServicoUsuario.SelectUsuarioDto +
                "join postagem_curtida x on x.usuario_id = u.id where x.postagem_id = @postagemId order by x.data", new { postagemId });
        }
    }
}
