/*
 * Builds post view models from service DTOs and turns submitted form values back into Postagem
 * domain objects. CriarModel combines the DTO with permission answers from the user and timeline
 * services to set PodeExcluir and PodeAlterar, and pre-renders the recipient list for posts
 * limited to specific people. CarregarDadosCriacao fills the lookup lists a post form needs for
 * one project. CriarDominio reads the bound properties to build the Postagem, forcing public
 * privacy and attaching the stage for timeline milestones. The stage properties also drive
 * EtapaLinhaTempo and the CSS and icon helpers at the end.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using Newtonsoft.Json;
using Lansazo.AlphaBook.Dominio;
using Lansazo.AlphaBook.Dominio.DTO;
using Lansazo.AlphaBook.Dominio.DTO.Projeto;
using Lansazo.AlphaBook.Servicos.Contratos;
using Resource.Services;
using TipoPostagemEnum = Lansazo.AlphaBook.Dominio.TipoPostagem;

namespace Lansazo.AlphaBook.Models.Home
{
    public class PostagemModel
    {
        public int UsuarioId { get; set; }
        public string Titulo { get; set; }
        public string NomeProjeto { get; set; }
        public DateTime DataPublicacao { get; set; }
        public DateTime? DataRetroativa { get; set; }
        public string NomeCompleto { get; set; }
        public string Departamento { get; set; }
        public int Curtidas { get; set; }
        public string Postagem { get; set; }
        public bool Notificacao { get; set; }
        public DateTime? DataLembrete { get; set; }
        public bool LinhaTempo { get; set; }
        public int ProjetosAssociados { get; set; }
        public int PrivacidadeId { get; set; }
        public int DepartamentoId { get; set; }
        public string NomePrivacidade { get; set; }
        public string DepartamentoPrivacidade { get; set; }
        public long Id { get; set; }
        public long ProjetoId { get; set; }
        public long Anexos { get; set; }
        public bool Curtiu { get; set; }
        public bool PodeExcluir { get; set; }
        public TipoPostagemEnum Tipo { get; set; }
        public int QuantidadeCurtir { get; set; }

        public IEnumerable<Privacidade> Privacidades { get; set; }
        public IEnumerable<Departamento> Departamentos { get; set; }
        public List<DadosProjeto> Projetos { get; set; }
        public IEnumerable<SelectListItem> ListaUf { get; set; }
        public bool Administrador { get; set; }
        public IEnumerable<Taxonomia> Taxonomias { get; set; }
        public IEnumerable<SelectListItem> ListaStatusProjeto { get; set; }
        public DadosProjetoDTO Projeto { get; set; }
        public string[] IdsProjetosAssociados { get; set; }
        public IEnumerable<ProjetoDto> Associados { get; set; }
        public bool PodeAlterar { get; set; }
        public string Latitude { get; set; }
        public string Longitude { get; set; }
        public long? ContatoId { get; set; }
        public int UsuarioDonoPostagemId { get; set; }
        public IEnumerable<int> UsuariosEspecificosIds { get; set; }
        public string UsuariosEspecificos { get; set; }
        public long? ProtocoloId { get; set; }
        public bool ExibirSalvar { get; set; }
        public bool ExibirConfidencialidade { get; set; }

        #region Linha do Tempo
        public long? EtapaId { get; set; }
        public string EtapaNome { get; set; }
        public long? StatusEtapaId { get; set; }
        public bool EtapaConcluida { get; set; }
        public IEnumerable<EtapaLinhaTempo> Etapas { get; set; }
        public int CargoUsuarioId { get; set; }

        /// <summary>
        /// Id do Status da Etapa Original
        /// </summary>
        public long? StatusEtapaDeId { get; set; }
        /// <summary>
        /// Id do Status da Etapa de Destino
        /// </summary>
        public long? StatusEtapaParaId { get; set; }

        /// <summary>
        /// Lifted comparisons with null give false, so this is true only when both EtapaId and
        /// StatusEtapaId have values above zero. For example, EtapaId 3 with StatusEtapaId null
        /// gives false.
        /// </summary>
        public bool EtapaLinhaTempo
        {
            get { return EtapaId > 0 && StatusEtapaId > 0; }
        }
        #endregion Linha do Tempo

        public static PostagemModel CriarModel(PostagemDto postagemDto, int usuarioId, bool administrador, bool homeInicial)
        {
            // The project id sent to the permission check is null on the initial home, for a null
            // DTO, or for project id 0. Otherwise it is the post's project.
            long? projetoId = (homeInicial || postagemDto == null || postagemDto.ProjetoId == 0)
                ? (long?)null : postagemDto.ProjetoId;

            bool possuiPermissaoPost;
            bool usuarioEhSuperior;

            using (var client = new Client<IServicoUsuario>())
            {
                // Asks whether the user holds the delete action on the post-viewing feature in the
                // current section, scoped to this post's id and the project id above.
                possuiPermissaoPost = client.Proxy.UsuarioPossuiPermissao(usuarioId,
                    homeInicial ? Secao.HomeInicial : Secao.HomeProjeto,
                    Funcionalidade.VisualizarPost,
                    Acao.Excluir,
                    projetoId,
                    null, null, postagemDto.Id, null, null);

                usuarioEhSuperior = client.Proxy.UsuarioEhSuperior(
                    postagemDto.UsuarioDonoPostagemId,
                    usuarioId);
            }

            // The domain PodeExcluir decides from superiority, ownership, type and publication
            // date. Its result is then ANDed with the service permission, so both must agree
            // before delete is offered.
            var excluir = new Postagem().PodeExcluir(usuarioEhSuperior,
                postagemDto.Administrador,
                usuarioId,
                postagemDto.UsuarioDonoId,
                postagemDto.UsuarioDonoPostagemId,
                postagemDto.Tipo,
                postagemDto.DataPublicacao);

            excluir &= possuiPermissaoPost;

            // The administrador argument feeds only this edit check; the model's Administrador
            // property is copied from the DTO instead.
            var permissaoAlterar = VerificarPermissaoAlteracao(postagemDto, usuarioId, administrador);

            // A null DTO type falls back to Protocolo. A coordinate of exactly 0 becomes an empty
            // string, which CriarDominio later treats as no location.
            var model = new PostagemModel
                {
                    UsuarioId = usuarioId,
                    UsuarioDonoPostagemId = postagemDto.UsuarioDonoPostagemId,
                    Titulo = postagemDto.TituloPostagem,
                    NomeProjeto = postagemDto.NomeProjeto,
                    NomeCompleto = postagemDto.NomeCompleto,
                    Departamento = postagemDto.Departamento,
                    Curtidas = postagemDto.Curtidas,
                    Postagem = postagemDto.Postagem,
                    Id = postagemDto.Id,
                    Curtiu = postagemDto.Curtiu,
                    DataPublicacao = postagemDto.DataPublicacao,
                    DataRetroativa = postagemDto.Retroativa,
                    Tipo = postagemDto.Tipo ?? TipoPostagem.Protocolo,
                    PodeExcluir = excluir,
                    QuantidadeCurtir = postagemDto.QuantidadeCurtir,
                    ProjetoId = postagemDto.ProjetoId,
                    Notificacao = postagemDto.Notificacao,
                    DataLembrete = postagemDto.Lembrete,
                    LinhaTempo = postagemDto.LinhaTempo,
                    ProjetosAssociados = postagemDto.ProjetosAssociados,
                    PrivacidadeId = postagemDto.PrivacidadeId,
                    NomePrivacidade = postagemDto.Privacidade,
                    DepartamentoPrivacidade = postagemDto.DepartamentoPrivacidade,
                    Administrador = postagemDto.Administrador,
                    Anexos = postagemDto.Anexos,
                    Latitude = postagemDto.Latitude != 0 ? postagemDto.Latitude.ToString() : "",
                    Longitude = postagemDto.Longitude != 0 ? postagemDto.Longitude.ToString() : "",
                    ContatoId = postagemDto.ContatoId,
                    PodeAlterar = permissaoAlterar,
                    EtapaId = postagemDto.EtapaId,
                    EtapaNome = postagemDto.EtapaNome,
                    StatusEtapaDeId = postagemDto.StatusEtapaDeId,
                    StatusEtapaParaId = postagemDto.StatusEtapaParaId
                };

            // Privacy 5 is specific people; their names are pre-rendered as an HTML list, with
            // each name HTML-encoded.
            if (model.PrivacidadeId == (int)EPrivacidade.UsuariosEspecificos)
            {
                using (var client = new Client<IServicoTimeline>())
                {
                    // An empty recipient list still yields an empty ul element. The model id used
                    // for the lookup is the post id copied from the DTO.
                    var itens = string.Join("", client.Proxy.ListarUsuariosEspecificos(model.Id).Select(u => string.Format("<li>{0}</li>", HttpUtility.HtmlEncode(u))));
                    model.UsuariosEspecificos = string.Format("<ul style=\"list-style-type:none;\">{0}</ul>", itens);
                }
            }

            return model;
        }

        /// <summary>
        /// Loads everything a post form for one project needs. Set EtapaId and StatusEtapaId before
        /// calling if the form should offer only that stage and status, because the Etapas filter
        /// reads them here. Projeto must come back non-null, as its Nome and PermitidoAlteracao are
        /// read without a check.
        /// </summary>
        public void CarregarDadosCriacao(long projetoId, int usuarioId, long departamentoId)
        {
            // The current user becomes the owner of the post being created.
            UsuarioDonoPostagemId = usuarioId;

            using (var client = new Client<IServicoTimeline>())
            {
                Privacidades = client.Proxy.ListarPrivacidade();
            }

            using (var client = new Client<IServicoProjeto>())
            {
                Projeto = client.Proxy.ObterDadosProjeto(projetoId, usuarioId);
                NomeProjeto = Projeto.Nome;
                ListaStatusProjeto = client.Proxy.ListarStatusProjeto(null, departamentoId)
                    .Select(s => new SelectListItem { Text = s.Nome, Value = s.Id.ToString() });

                Etapas = client.Proxy.ListarEtapasPost(projetoId, departamentoId);

                if (EtapaLinhaTempo)
                    Etapas = Etapas.Where(e => e.Etapa.Id == EtapaId.Value && e.StatusEtapa.Id == StatusEtapaId.Value);
            }

            using (var client = new Client<IServicoUsuario>())
            {
                var usuario = client.Proxy.ObterUsuario(usuarioId, null);

                // Concatenation treats a null surname as empty, so the result then ends with the
                // space.
                NomeCompleto = usuario.Nome + " " + usuario.Sobrenome;
                Departamento = usuario.Departamento;
                CargoUsuarioId = usuario.IdCargo;
            }

            using (var client = new Client<IServicoTaxonomia>())
            {
                Taxonomias = client.Proxy.ListarTaxonomias(departamentoId, false);
            }
            using (var client = new Client<IServicoDepartamento>())
            {
                Departamentos = client.Proxy.ListarDepartamentos("");
            }
            using (var client = new Client<IServicoLocalizacao>())
            {
                ListaUf = client.Proxy.ListarUf().Select(t => new SelectListItem { Text = t.Nome, Value = t.Id });
            }

            DepartamentoId = 1;

            // Editing rights for the form come from the project, overriding any earlier
            // PodeAlterar value.
            PodeAlterar = Projeto.PermitidoAlteracao;
        }

        /// <summary>
        /// Select is lazy, so the permission and timeline service calls for each post run only when
        /// the result is enumerated. They run again on each further enumeration.
        /// </summary>
        public static IEnumerable<PostagemModel> CriarModel(IEnumerable<PostagemDto> postagens, int usuarioId, bool administrador, bool homeInicial)
        {
            return postagens.Select(s => CriarModel(s, usuarioId, administrador, homeInicial));
        }

        /// <summary>
        /// Turns the bound form values into a Postagem authored by the given user. The main project
        /// is first in Projetos with Principal true, and associated ids follow with Principal
        /// false.
        /// </summary>
        public Postagem CriarDominio(int usuarioId, string email)
        {
            var postagem = new Postagem();
            postagem.Titulo = Titulo;
            postagem.Conteudo = Postagem;
            postagem.Marco = LinhaTempo;
            postagem.DataRetroativa = DataRetroativa;
            postagem.DataLembrete = DataLembrete;
            postagem.Privacidade = new Privacidade { Id = PrivacidadeId };
            postagem.Marco = LinhaTempo;
            postagem.Usuario = new Usuario { Id = usuarioId, Email = email };
            postagem.Projetos = new List<DadosProjeto> { new DadosProjeto { Id = ProjetoId, Principal = true } };
            postagem.Notificacao = Notificacao;
            postagem.ContatoId = ContatoId;
            postagem.ProjetoId = ProjetoId;

            // SpecifyKind only tags the reminder as local time; the clock value itself is not
            // shifted.
            if (DataLembrete.HasValue)
            {
                postagem.DataLembrete = DateTime.SpecifyKind(DataLembrete.Value, DateTimeKind.Local);
            }

            // A milestone post is always public and needs EtapaId to have a value, since .Value
            // throws otherwise. The target status is attached only when EtapaLinhaTempo holds, and
            // the privacy switch below is skipped.
            if (postagem.Marco)
            {
                postagem.Privacidade.Id = (int)PostagemPrivacidade.Publica;
                postagem.Etapa = new Etapa { Id = EtapaId.Value };
                postagem.EtapaConcluida = EtapaConcluida;

                if (EtapaLinhaTempo)
                    postagem.StatusEtapaPara = new StatusEtapa { Id = StatusEtapaId.Value };
            }
            else
            {
                // Only two privacy kinds carry extra data. Departments take DepartamentoId, and
                // specific people take UsuariosEspecificosIds, which must then be non-null. Other
                // kinds add nothing.
                switch (postagem.Privacidade.Id)
                {
                    case (int)EPrivacidade.PrivadoDeToda: //Departamentos
                        postagem.DepartamentoPrivacidade = new Departamento { Id = DepartamentoId };
                        break;
                    case (int)EPrivacidade.UsuariosEspecificos: //Pessoas Específicas
                        postagem.UsuariosEspecificos = UsuariosEspecificosIds.Select(u => new Usuario { Id = u });
                        break;
                }
            }

            if (IdsProjetosAssociados != null)
            {
                // Each id is parsed with long.Parse, so a non-numeric entry throws
                // FormatException. A null array adds no extra projects.
                foreach (var item in IdsProjetosAssociados)
                {
                    postagem.Projetos.Add(new DadosProjeto { Id = long.Parse(item), Principal = false });
                }
            }

            if (!Latitude.IsNullOrWhiteSpace())
            {
                // Dots become commas before parsing with the current culture, so "-23.5" is parsed
                // as "-23,5". Longitude is only parsed when Latitude is non-blank, and it must
                // then be a number too.
                postagem.Latitude = decimal.Parse(Latitude.Replace('.', ','));
                postagem.Longitude = decimal.Parse(Longitude.Replace('.', ','));
            }

            // A protocol id overrides the type to Protocolo, whatever was set before.
            if (ProtocoloId != null)
            {
                postagem.IdProtocolo = ProtocoloId;
                postagem.Tipo = TipoPostagem.Protocolo;
            }

            return postagem;
        }

        /// <summary>
        /// Builds a Postagem carrying only an id, new content and the author's id, leaving every
        /// other field at its default.
        /// </summary>
        public static Postagem CriarDominio(long id, string conteudo, int usuarioId)
        {
            return new Postagem
                {
                    Id = id,
                    Conteudo = conteudo,
                    Usuario = new Usuario
                        {
                            Id = usuarioId
                        }
                };
        }

        static bool VerificarPermissaoAlteracao(PostagemDto postagem, int usuarioId, bool administrador)
        {
            using (var client = new Client<IServicoTimeline>())
            {
                // Posts linked to a stage are never editable, whatever the timeline service
                // answers.
                return client.Proxy.PodeAlterar(postagem.Id, usuarioId, administrador) && !postagem.EtapaId.HasValue;
            }
        }

        /// <summary>
        /// Retorna o nome do Id do Status em formato CSS
        /// </summary>
        /// <returns></returns>
        public string ObterClasseCssStatusEtapa()
        {
            // Maps the target status id to a CSS class. For example, 4 gives status-post-iniciado
            // just like 3, and null or any id above 6 falls to status-post-na.
            switch (StatusEtapaParaId)
            {
                case 1: //Não se Aplica
                    return "status-post-na";

                case 2:
                    return "status-post-normal";

                case 3: //Iniciado
                case 4:
                    return "status-post-iniciado";

                case 5:
                    return "status-post-concluido-apos";

                case 6:
                    return "status-post-concluido";

                default:
                    return "status-post-na";
            }
        }

        /// <summary>
        /// Indica que a Etapa possui Alteração e Deve ser exibida.
        /// </summary>
        /// <returns></returns>
        public bool DeveExibirIconeEtapa()
        {
            // A missing original status counts as 0, so De null with Para 2 returns true. With no
            // target status, the icon is never shown.
            if (StatusEtapaParaId.HasValue)
                return StatusEtapaDeId.GetValueOrDefault() != StatusEtapaParaId.Value;
            else
                return false;
        }
    }
}
