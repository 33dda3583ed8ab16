/*
 * Model for marking a project stage on a timeline post. CriarModel loads the post first, because
 * its ProjetoId feeds the stage list requested for the user's department, and it derives
 * PrivacidadePublica from the post's privacy id. CriarDominio returns a Postagem flagged as a
 * milestone that carries the chosen stage and whether it is finished.
 */
using System.Collections.Generic;
using Lansazo.AlphaBook.Dominio;
using Lansazo.AlphaBook.Dominio.DTO.Projeto;
using Lansazo.AlphaBook.Servicos.Contratos;
using Resource.Services;

namespace Lansazo.AlphaBook.Models.Home
{
    public class EtapaPostModel
    {
        public long PostagemId { get; set; }
        public long ProjetoId { get; set; }
        public long EtapaId { get; set; }
        public string EtapaNome { get; set; }
        public long? StatusEtapaId { get; set; }
        public bool EtapaConcluida { get; set; }
        public IEnumerable<EtapaLinhaTempo> Etapas { get; set; }
        public int CargoUsuarioId { get; set; }
        public bool PrivacidadePublica { get; set; }

        public static EtapaPostModel CriarModel(long postagemId, Componentes.Sessao.SessaoUsuario usuario)
        {
            var model = new EtapaPostModel
                            {
                                PostagemId = postagemId,
                                CargoUsuarioId = usuario.Cargo
                            };

            PostagemDto post;
            using (var servicoPost = new Client<IServicoTimeline>())
            {
                post = servicoPost.Proxy.ObterPost(postagemId);
                model.ProjetoId = post.ProjetoId;
            }

            using (var servicoProjeto = new Client<IServicoProjeto>())
            {
                model.Etapas = servicoProjeto.Proxy.ListarEtapasPost(post.ProjetoId, usuario.Departamento);
                // True only when the post's privacy id equals PostagemPrivacidade.Publica.
                model.PrivacidadePublica = post.PrivacidadeId == (int)PostagemPrivacidade.Publica;
            }

            return model;
        }

        /// <summary>
        /// Marco is always true for a Postagem built here.
        /// </summary>
        public Postagem CriarDominio(int usuarioId, long departamentoId)
        {
            return new Postagem
            {
                Id = PostagemId,
                ProjetoId = ProjetoId,
                Usuario = new Usuario { Id = usuarioId },
                Etapa = new Etapa { Id = EtapaId },
                EtapaConcluida = EtapaConcluida,
                Marco = true
            };
        }
    }
}
