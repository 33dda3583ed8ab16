using System;
using System.Collections.Generic;
using System.Data;
using Dapper;
using Lansazo.AlphaBook.Dominio;
using Lansazo.AlphaBook.Dominio.DTO;
using Lansazo.AlphaBook.Dominio.DTO.Projeto;
using Lansazo.AlphaBook.Servicos.Contratos;

namespace Lansazo.AlphaBook.Servicos
{
    public class ServicoTimeline : ServicoBase, IServicoTimeline
    {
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
            var parametros = new DynamicParameters(new { usuarioId, departamentoId, id, projetoId, Top });
            parametros.Add("termo", termo, DbType.String);

            return Conexao.Query<PostagemDto>(
                @"select p.id, p.titulo as TituloPostagem, p.conteudo as Postagem, p.data_publicacao as DataPublicacao,
                         p.usuario_id as UsuarioDonoPostagemId, u.nome || ' ' || coalesce(u.sobrenome, '') as NomeCompleto,
                         d.nome as Departamento, p.privacidade_id as PrivacidadeId, pv.nome as Privacidade,
                         dp.nome as DepartamentoPrivacidade, coalesce(pp.projeto_id, 0) as ProjetoId, pr.nome as NomeProjeto
                    from postagem p
                    join usuario u on u.id = p.usuario_id
                    join departamento d on d.id = u.departamento_id
                    join privacidade pv on pv.id = p.privacidade_id
                    left join departamento dp on dp.id = p.departamento_privacidade_id
                    left join postagem_projeto pp on pp.postagem_id = p.id and pp.principal
                    left join projeto pr on pr.id = pp.projeto_id
                   where (p.usuario_id = @usuarioId or p.privacidade_id = 1
                          or (p.privacidade_id = 3 and p.departamento_privacidade_id = @departamentoId)
                          or (p.privacidade_id = 5 and exists (select 1 from postagem_usuario x where x.postagem_id = p.id and x.usuario_id = @usuarioId)))
                     and (@id::bigint is null or p.id < @id)
                     and (@termo is null or (coalesce(p.titulo, '') || ' ' || coalesce(p.conteudo, '')) ilike '%' || @termo || '%')
                     and (@projetoId::bigint is null or exists (select 1 from postagem_projeto x where x.postagem_id = p.id and x.projeto_id = @projetoId))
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
        /// Nomes dos usuários a que a postagem é dirigida (J34).
        /// </summary>
        public IEnumerable<string> ListarUsuariosEspecificos(long postagemId)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Se o usuário pode alterar a postagem (J34).
        /// </summary>
        public bool PodeAlterar(long postagemId, int usuarioId, bool administrador)
        {
            throw new NotImplementedException();
        }
    }
}
