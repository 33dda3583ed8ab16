/*
 * A post as the timeline lists it: its title, text and dates, the owner and department, type and
 * project, privacy settings, likes, attachments, map position and step data. The three members
 * already commented serve the attachment display and a new document version.
 */
using System;

namespace Lansazo.AlphaBook.Dominio.DTO.Projeto
{
    /// <summary>
    /// Postagem como a linha do tempo a lista (J34).
    /// </summary>
    public class PostagemDto
    {
        public long Id { get; set; }
        public string TituloPostagem { get; set; }
        public string Postagem { get; set; }
        public DateTime DataPublicacao { get; set; }
        /// <summary>
        /// Retroativa and Lembrete are optional, while DataPublicacao is non-nullable and always
        /// holds a value.
        /// </summary>
        public DateTime? Retroativa { get; set; }
        public DateTime? Lembrete { get; set; }
        public int UsuarioDonoPostagemId { get; set; }
        public int UsuarioDonoId { get; set; }
        public string NomeCompleto { get; set; }
        public string Departamento { get; set; }
        public bool Administrador { get; set; }
        /// <summary>
        /// Tipo is nullable, so a post may carry no TipoPostagem at all.
        /// </summary>
        public TipoPostagem? Tipo { get; set; }
        public long ProjetoId { get; set; }
        public string NomeProjeto { get; set; }
        public int ProjetosAssociados { get; set; }
        /// <summary>
        /// Privacy comes as an id and a name, with a department (name and id) and a list of
        /// specific user ids beside it.
        /// </summary>
        public int PrivacidadeId { get; set; }
        public string Privacidade { get; set; }
        public string DepartamentoPrivacidade { get; set; }
        public long DepartamentoPrivacidadeId { get; set; }
        public System.Collections.Generic.IEnumerable<int> UsuariosEspecificosIds { get; set; }
        public int Curtidas { get; set; }
        public int QuantidadeCurtir { get; set; }
        public bool Curtiu { get; set; }
        public bool Notificacao { get; set; }
        public bool LinhaTempo { get; set; }
        /// <summary>
        /// Anexos is a single long, not a collection of the attachments.
        /// </summary>
        public long Anexos { get; set; }
        /// <summary>
        /// Latitude and Longitude are non-nullable, so a post without a position holds 0 for both
        /// unless they are set.
        /// </summary>
        public decimal Latitude { get; set; }
        public decimal Longitude { get; set; }
        public long? ContatoId { get; set; }
        public long? EtapaId { get; set; }
        public string EtapaNome { get; set; }
        /// <summary>
        /// StatusEtapaDeId and StatusEtapaParaId are both nullable, so either side of the step
        /// status may be absent.
        /// </summary>
        public long? StatusEtapaDeId { get; set; }
        public long? StatusEtapaParaId { get; set; }

        /// <summary>
        /// Exibição detalhada dos anexos (CarregarAnexosPost).
        /// </summary>
        public bool Detalhado { get; set; }

        /// <summary>
        /// Título e texto de uma postagem nova feita a partir desta (nova versão de documento).
        /// </summary>
        public string Descricao { get; set; }
        public string Conteudo { get; set; }
        public string EmailDonoPostagem { get; set; }
    }
}
