using System;

namespace Lansazo.AlphaBook.Dominio.DTO.Projeto
{
    /// <summary>
    /// Uma passagem do projeto: de que departamento para qual, por quem, quando, com as
    /// considerações e pendências.
    /// </summary>
    public class ConsideracaoPassagemDto
    {
        public long Id { get; set; }
        public string DepartamentoOrigem { get; set; }
        public string DepartamentoDestino { get; set; }
        public string NomeUsuario { get; set; }
        public DateTime Data { get; set; }
        public string Consideracao { get; set; }
        public string Pendencia { get; set; }
    }
}
