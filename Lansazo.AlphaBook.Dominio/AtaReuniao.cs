/*
 * Holds a meeting record: a title, a date, participant names as plain strings, the text, the
 * recording user, and a privacy level paired with a department and a list of specific users.
 */
using System;
using System.Collections.Generic;

namespace Lansazo.AlphaBook.Dominio
{
    /// <summary>
    /// Ata de reunião do projeto (J19).
    /// </summary>
    public class AtaReuniao
    {
        public long Id { get; set; }
        public string Titulo { get; set; }
        public DateTime Data { get; set; }
        public IEnumerable<string> Participantes { get; set; }
        public string Conteudo { get; set; }
        public Privacidade Privacidade { get; set; }
        public Departamento DepartamentoPrivacidade { get; set; }
        public IEnumerable<Usuario> UsuariosEspecificos { get; set; }
        public Usuario Usuario { get; set; }
    }
}
