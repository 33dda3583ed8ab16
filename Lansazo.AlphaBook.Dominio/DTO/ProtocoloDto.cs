using System;
using System.Collections.Generic;

namespace Lansazo.AlphaBook.Dominio.DTO
{
    /// <summary>
    /// Protocolo como a lista do projeto o mostra: o assunto é o título da primeira postagem;
    /// UsuarioDonoPostagemId, o autor dela, e UsuarioDonoProjetoId, o responsável pelo projeto.
    /// Na lista, os protocolos filhos vêm em Filhos.
    /// </summary>
    public class ProtocoloDto
    {
        public long Id { get; set; }
        public string NumeroProtocolo { get; set; }
        public DateTime DataAbertura { get; set; }
        public string Orgao { get; set; }
        public string Assunto { get; set; }
        public string Requerente { get; set; }
        public string Observacoes { get; set; }
        public long StatusProtocoloId { get; set; }
        public string Status { get; set; }
        public long? ProtocoloPaiId { get; set; }
        public long ProjetoId { get; set; }
        public int UsuarioDonoPostagemId { get; set; }
        public int UsuarioDonoProjetoId { get; set; }
        public bool PodeExcluir { get; set; }
        public List<ProtocoloDto> Filhos { get; set; }
    }
}
