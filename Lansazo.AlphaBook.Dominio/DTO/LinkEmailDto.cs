using System;

namespace Lansazo.AlphaBook.Dominio.DTO
{
    /// <summary>
    /// Um arquivo enviado por e-mail (email_arquivo), como a migração da biblioteca o lista: o nome,
    /// a referência na biblioteca, o conteúdo guardado (IdStream; vazio se não há) e o número da
    /// linha na lista.
    /// </summary>
    public class LinkEmailDto
    {
        public long Id { get; set; }
        public string Nome { get; set; }
        public string Referencia { get; set; }
        public Guid IdStream { get; set; }
        public long ColIndex { get; set; }
    }
}
