using System;

namespace Lansazo.AlphaBook.Dominio.DTO
{
    /// <summary>
    /// Avaliação de um contato por um usuário: nota de 0 (Péssimo) a 4 (Excelente) e comentário.
    /// </summary>
    public class AvaliacaoContatoDto
    {
        public long AvaliacaoContatoId { get; set; }
        public long ContatoId { get; set; }
        public int Nota { get; set; }
        public string Comentario { get; set; }
        public DateTime Data { get; set; }
        public int UsuarioId { get; set; }
        public string NomeUsuario { get; set; }

        /// <summary>
        /// Média de todas as notas do contato.
        /// </summary>
        public decimal? MediaAvaliacao { get; set; }

        /// <summary>
        /// Preenchidos pela tela: o projeto aberto, o usuário logado e se ele é administrador.
        /// </summary>
        public long? ProjetoId { get; set; }
        public int UsuarioLogadoId { get; set; }
        public bool Administrador { get; set; }
    }
}
