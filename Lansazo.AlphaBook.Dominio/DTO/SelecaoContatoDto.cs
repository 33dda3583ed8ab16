using System.Collections.Generic;

namespace Lansazo.AlphaBook.Dominio.DTO
{
    /// <summary>
    /// Contatos para escolher na janela de seleção, com o tipo da janela que os pediu.
    /// </summary>
    public class SelecaoContatoDto
    {
        public List<ContatoDto> Contatos { get; set; }
        public string Tipo { get; set; }
    }
}
