using System;

namespace Lansazo.AlphaBook.Dominio
{
    /// <summary>
    /// Passagem do projeto para outro departamento, com as considerações e pendências.
    /// </summary>
    public class Passagem
    {
        public long Id { get; set; }
        public DadosProjeto Projeto { get; set; }
        public DadosPassagem Destino { get; set; }
        public string Consideracao { get; set; }
        public string Pendencia { get; set; }
        public DateTime DataInclusao { get; set; }
    }
}
