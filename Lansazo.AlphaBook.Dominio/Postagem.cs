using System;
using System.Collections.Generic;
using System.Linq;

namespace Lansazo.AlphaBook.Dominio
{
    /// <summary>
    /// Postagem da linha do tempo (J32-J34).
    /// </summary>
    public class Postagem
    {
        public long? Id { get; set; }
        public string Titulo { get; set; }
        public string Conteudo { get; set; }
        public bool Marco { get; set; }
        public DateTime? DataRetroativa { get; set; }
        public DateTime? DataLembrete { get; set; }
        public Privacidade Privacidade { get; set; }
        public Departamento DepartamentoPrivacidade { get; set; }
        public IEnumerable<Usuario> UsuariosEspecificos { get; set; }
        public Usuario Usuario { get; set; }
        public List<DadosProjeto> Projetos { get; set; }
        public long ProjetoId { get; set; }
        public bool Notificacao { get; set; }
        public long? ContatoId { get; set; }
        public Etapa Etapa { get; set; }
        public bool EtapaConcluida { get; set; }
        public StatusEtapa StatusEtapaPara { get; set; }
        public decimal? Latitude { get; set; }
        public decimal? Longitude { get; set; }
        public long? IdProtocolo { get; set; }
        public TipoPostagem? Tipo { get; set; }

        /// <summary>
        /// A postagem nova a partir da que a tela montou: título (Descricao), texto, privacidade e
        /// autor (UsuarioDonoId), datas de retroação e lembrete.
        /// </summary>
        public static Postagem CriarDominio(DTO.Projeto.PostagemDto post)
        {
            return new Postagem
            {
                Titulo = post.Descricao,
                Conteudo = post.Conteudo,
                DataRetroativa = post.Retroativa,
                DataLembrete = post.Lembrete,
                Privacidade = new Privacidade { Id = post.PrivacidadeId },
                DepartamentoPrivacidade = new Departamento { Id = post.DepartamentoPrivacidadeId },
                UsuariosEspecificos = (post.UsuariosEspecificosIds ?? new int[0]).Select(id => new Usuario { Id = id }).ToList(),
                Usuario = new Usuario { Id = post.UsuarioDonoId, Email = post.EmailDonoPostagem }
            };
        }

        /// <summary>
        /// Quem exclui a postagem: o administrador, o autor (usuarioDonoPostagemId), um superior do
        /// autor (comprometente) e o responsável pelo projeto principal (usuarioDonoId), como na
        /// exclusão das postagens de protocolo. A postagem de protocolo registra o andamento dele:
        /// além do administrador, só o autor a exclui, e no dia em que a publicou.
        /// </summary>
        public bool PodeExcluir(bool comprometente, bool administrador, int usuarioId, int usuarioDonoId, int usuarioDonoPostagemId, TipoPostagem? tipo, DateTime dataPublicacao)
        {
            if (administrador)
                return true;

            if (tipo == TipoPostagem.Protocolo)
                return usuarioId == usuarioDonoPostagemId && dataPublicacao.Date == DateTime.Today;

            return usuarioId == usuarioDonoPostagemId || comprometente || usuarioId == usuarioDonoId;
        }
    }
}
