using System;
using System.Collections.Generic;

namespace Lansazo.AlphaBook.Dominio
{
    /// <summary>
    /// Compromisso da agenda de um projeto (J30): o usuário que o grava, o contato, os convidados e
    /// o lembrete (DataLembrete, o início menos os minutos de Lembrete).
    /// </summary>
    public class Compromisso
    {
        public int Id { get; set; }
        public string Assunto { get; set; }
        public string Local { get; set; }
        public string Mensagem { get; set; }
        public Usuario Usuario { get; set; }
        public StatusCompromisso Status { get; set; }
        public Lembrete Lembrete { get; set; }
        public DateTime? DataLembrete { get; set; }
        public bool DiaTodo { get; set; }
        public bool Concluido { get; set; }
        public string IdExchange { get; set; }
        public DateTime DataInicio { get; set; }
        public DateTime DataTermino { get; set; }
        public string Cep { get; set; }
        public string Logradouro { get; set; }
        public int? Numero { get; set; }
        public string Complemento { get; set; }
        public string Bairro { get; set; }
        public int? CidadeId { get; set; }
        public string Uf { get; set; }
        public Contato Contato { get; set; }
        public IEnumerable<Usuario> Convidados { get; set; }

        /// <summary>
        /// Só exclui o compromisso o usuário dele (o que o grava) ou o responsável pelo projeto.
        /// </summary>
        public void ValidarExclusao(Compromisso compromisso, int usuarioId, int idResponsavelProjeto)
        {
            if (compromisso.Usuario == null || (compromisso.Usuario.Id != usuarioId && idResponsavelProjeto != usuarioId))
                throw new InvalidOperationException(Mensagens.Agenda.ErroExclusao);
        }
    }
}
