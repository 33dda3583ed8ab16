using System;

namespace Lansazo.AlphaBook.Dominio.DTO
{
    /// <summary>
    /// Notificação do usuário (J31): o lembrete de um compromisso (CompromissoId; Texto, o início)
    /// ou uma postagem (PostagemId; Texto, o conteúdo), com as curtidas da postagem.
    /// </summary>
    public class NotificacaoDto
    {
        public long Id { get; set; }
        public DateTime Data { get; set; }
        public bool Lida { get; set; }
        public string Titulo { get; set; }
        public string Texto { get; set; }
        public string NomeAutor { get; set; }
        public int? CompromissoId { get; set; }
        public long? PostagemId { get; set; }
        public bool Curtiu { get; set; }
        public int Curtidas { get; set; }
    }
}
