using System;
using System.Collections.Generic;

namespace Lansazo.AlphaBook.Dominio.DTO
{
    /// <summary>
    /// Compromisso da agenda como as telas o mostram (J30): ResponsavelId é o dono atual (quem o
    /// assumiu por último), UsuarioAutorId quem o criou; StatusDescricao, a situação
    /// (StatusCompromisso) no momento da consulta.
    /// </summary>
    public class CompromissoDto
    {
        public int Id { get; set; }
        public string Assunto { get; set; }
        public string ComentariosGerais { get; set; }
        public DateTime DataInicio { get; set; }
        public DateTime DataTermino { get; set; }
        public bool DiaTodo { get; set; }
        public bool Concluido { get; set; }
        public int Lembrete { get; set; }
        public string StatusDescricao { get; set; }
        public string IdExchange { get; set; }
        public long ProjetoId { get; set; }
        public string NomeProjeto { get; set; }
        public long StatusProjetoId { get; set; }
        public int ResponsavelId { get; set; }
        public string NomeResponsavel { get; set; }
        public int UsuarioAutorId { get; set; }
        public long? ContatoId { get; set; }
        public string Cep { get; set; }
        public string Logradouro { get; set; }
        public int? Numero { get; set; }
        public string Complemento { get; set; }
        public string Bairro { get; set; }
        public int? CidadeId { get; set; }
        public string Cidade { get; set; }
        public string Uf { get; set; }
        public IEnumerable<UsuarioDto> Convidados { get; set; }
    }
}
