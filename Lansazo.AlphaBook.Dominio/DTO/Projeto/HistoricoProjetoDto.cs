using System;

namespace Lansazo.AlphaBook.Dominio.DTO.Projeto
{
    /// <summary>
    /// Um item do histórico de nome, responsável ou status do projeto: o valor que passou a ter,
    /// quem alterou e quando.
    /// </summary>
    public class HistoricoProjetoDto
    {
        public string Valor { get; set; }
        public string NomeUsuario { get; set; }
        public DateTime Data { get; set; }
    }
}
