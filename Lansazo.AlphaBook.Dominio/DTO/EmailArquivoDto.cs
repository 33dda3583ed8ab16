using System.Collections.Generic;

namespace Lansazo.AlphaBook.Dominio.DTO
{
    /// <summary>
    /// Os arquivos de um e-mail com o tamanho somado e o limite (em bytes); de uma postagem, o id e
    /// a privacidade dela.
    /// </summary>
    public class EmailArquivoDto
    {
        public List<EmailArquivoPesquisaDto> Arquivos { get; set; }
        public long Total { get; set; }
        public long Limite { get; set; }
        public long? PostagemId { get; set; }
        public long? PrivacidadeId { get; set; }
    }
}
