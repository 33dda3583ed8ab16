/*
 * Backs the protocol form and its timeline by binding the protocol fields and the fields of the
 * post written with it. It converts them into Protocolo and Postagem domain objects for the
 * services. The constructor always loads the status options from the protocol service.
 * CriarDominio builds a new protocol whose post comes from CriarDominioPostagem through
 * PostagemModel, and CriarDominioAlteracao builds the update form of a protocol without a post.
 * CriarModel goes the other way, from a ProtocoloDto and its posts to a display model.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using Lansazo.AlphaBook.Dominio;
using Lansazo.AlphaBook.Dominio.DTO;
using Lansazo.AlphaBook.Dominio.DTO.Projeto;
using Lansazo.AlphaBook.Servicos.Contratos;
using Resource.Services;

namespace Lansazo.AlphaBook.Models.Home
{
    public class ProtocoloModel
    {
        public long Id { get; set; }
        public long? ProtocoloPaiId { get; set; }
        public long ProjetoId { get; set; }
        public string NumeroProtocolo { get; set; }
        public DateTime DataAbertura { get; set; }
        public string Orgao { get; set; }
        public string Assunto { get; set; }
        public string Observacoes { get; set; }
        public string Requerente { get; set; }
        public long StatusProtocoloId { get; set; }
        public string Titulo { get; set; }
        public DateTime DataPublicacao { get; set; }
        public DateTime? DataRetroativa { get; set; }
        public string TextoPostagem { get; set; }
        public bool Notificacao { get; set; }
        public DateTime? DataLembrete { get; set; }
        public int PrivacidadeId { get; set; }
        public int DepartamentoId { get; set; }
        public string[] IdsProjetosAssociados { get; set; }
        public long IdClassificacaoPadrao { get; set; }
        public string NomeClassificacaoPadrao { get; set; }
        public long IdTaxonomiaPadrao { get; set; }
        public string NomeTaxonomiaPadrao { get; set; }
        public string ParaQueServePadrao { get; set; }
        public string PalavrasChavesPadrao { get; set; }
        public long IdPrivacidadePadrao { get; set; }
        public string NomePrivacidadePadrao { get; set; }
        public bool PermitidoAlteracao { get; set; }
        public string Latitude { get; set; }
        public string Longitude { get; set; }
        public long? ContatoId { get; set; }
        public PostagemModel Postagem { get; set; }

        public IEnumerable<ProtocoloDto> Protocolos { get; set; }
        public IEnumerable<SelectListItem> ListaStatus { get; set; }
        public IEnumerable<PostagemModel> Posts { get; set; }
        public IEnumerable<int> UsuariosEspecificosIds { get; set; }
        public string UsuariosEspecificos { get; set; }
        public bool PodeExcluir { get; set; }
        public bool LinhaTempo { get; set; }
        public long? EtapaId { get; set; }
        public long? StatusEtapaId { get; set; }
        public bool EtapaConcluida { get; set; }

        /// <summary>
        /// Runs on every instantiation, including from CriarModel and MVC model binding, so each
        /// instance calls the protocol service. Select is deferred, so the items are projected when
        /// the list is enumerated.
        /// </summary>
        public ProtocoloModel()
        {
            using (var client = new Client<IServicoProtocolo>())
            {
                this.ListaStatus = client.Proxy.ListarStatusProtocolo().Select(t => new SelectListItem { Text = t.Nome, Value = t.Id.ToString() });
            }
        }

        /// <summary>
        /// Fills only the taxonomy Id and name from the service's default protocol classification,
        /// leaving the other Padrao fields unchanged.
        /// </summary>
        public void CarregarTaxonomiaPadraoProtocolos()
        {
            using (var client = new Client<IServicoTaxonomia>())
            {
                var classificacaoPadrao = client.Proxy.ObterClassificacaoPadraoProtocolos();
                this.IdTaxonomiaPadrao = classificacaoPadrao.IdTaxonomia;
                this.NomeTaxonomiaPadrao = classificacaoPadrao.NomeTaxonomia;
            }
        }

        /// <summary>
        /// Unlike CriarDominio, this keeps the protocol Id and the user's department, and sets
        /// neither NumeroProtocolo nor a Postagem.
        /// </summary>
        public Protocolo CriarDominioAlteracao(int usuarioId, long departamentoId)
        {
            return new Protocolo()
            {
                Id = this.Id,
                DataAbertura = this.DataAbertura,
                Orgao = this.Orgao,
                Status = new StatusProtocolo() { Id = this.StatusProtocoloId },
                Requerente = this.Requerente,
                Observacoes = this.Observacoes,
                Usuario = new Usuario() { Id = usuarioId, Departamento = new Departamento { Id = departamentoId } },
                ProtocoloPaiId = this.ProtocoloPaiId
            };
        }

        /// <summary>
        /// Builds a protocol for creation: Id stays at its default and the user carries only its
        /// Id. The post is built first, inside the initializer, and then marked as a protocol post.
        /// That step needs CriarDominioPostagem to return a post, because a null would throw here.
        /// </summary>
        public Protocolo CriarDominio(int usuarioId, long departamentoId, string email)
        {
            var protocolo = new Protocolo()
            {
                DataAbertura = this.DataAbertura,
                Orgao = this.Orgao,
                Status = new StatusProtocolo() { Id = this.StatusProtocoloId },
                Requerente = this.Requerente,
                Observacoes = this.Observacoes,
                Usuario = new Usuario() { Id = usuarioId },
                NumeroProtocolo = this.NumeroProtocolo,
                Postagem = this.CriarDominioPostagem(usuarioId, departamentoId, email),
                ProtocoloPaiId = this.ProtocoloPaiId,
            };
            protocolo.Postagem.Tipo = TipoPostagem.Protocolo;
            return protocolo;
        }

        /// <summary>
        /// Copies the post fields into a PostagemModel, including the associated project Ids,
        /// coordinates, contact and specific users. It then lets that model's CriarDominio build
        /// the Postagem from the user Id and email.
        /// </summary>
        public Postagem CriarDominioPostagem(int usuarioId, long departamentoId, string email)
        {
            var postagem = new PostagemModel
            {
                UsuarioId = usuarioId,
                Titulo = this.Titulo,
                Postagem = this.TextoPostagem,
                DataRetroativa = this.DataRetroativa,
                DataPublicacao = this.DataPublicacao,
                DataLembrete = this.DataLembrete,
                PrivacidadeId = this.PrivacidadeId,
                LinhaTempo = this.LinhaTempo,
                ProjetoId = this.ProjetoId,
                Notificacao = this.Notificacao,
                DepartamentoId = this.DepartamentoId,
                IdsProjetosAssociados = this.IdsProjetosAssociados,
                Latitude = this.Latitude,
                Longitude = this.Longitude,
                ContatoId = this.ContatoId,
                UsuariosEspecificosIds = this.UsuariosEspecificosIds,
                EtapaId = this.EtapaId,
            };

            // The stage status and completion flag are passed on only for timeline posts;
            // otherwise they stay unset on the PostagemModel. EtapaId is copied in every case.
            if (this.LinhaTempo)
            {
                postagem.LinhaTempo = this.LinhaTempo;
                postagem.StatusEtapaId = this.StatusEtapaId;
                postagem.EtapaConcluida = this.EtapaConcluida;
            }

            return postagem.CriarDominio(usuarioId, email);
        }

        /// <summary>
        /// Fills only the protocol fields and the posts, so Titulo, ProjetoId and the other post
        /// and taxonomy fields stay at their defaults. ListaStatus comes from the constructor.
        /// Posts are converted using the user Id and the administrator and home flags.
        /// </summary>
        public static ProtocoloModel CriarModel(ProtocoloDto protocolo, IEnumerable<PostagemDto> postagens, int usuarioId, bool administrador, bool homeInicial)
        {
            return new ProtocoloModel()
            {
                Id = protocolo.Id,
                Assunto = protocolo.Assunto,
                DataAbertura = protocolo.DataAbertura,
                NumeroProtocolo = protocolo.NumeroProtocolo,
                Observacoes = protocolo.Observacoes,
                Orgao = protocolo.Orgao,
                Requerente = protocolo.Requerente,
                StatusProtocoloId = protocolo.StatusProtocoloId,
                Posts = PostagemModel.CriarModel(postagens, usuarioId, administrador, homeInicial),
                ProtocoloPaiId = protocolo.ProtocoloPaiId,
            };
        }
    }
}
