using System;

namespace Lansazo.AlphaBook.Dominio.DTO
{
    /// <summary>
    /// Status de uma carga manual: o tipo de planilha (IdArquivo), o arquivo, quem carregou, quando,
    /// o mês de referência ("03") e se está ativa.
    /// </summary>
    public class ArquivosManuaisItens
    {
        public int ID { get; set; }
        public int IdArquivo { get; set; }
        public string NomeArquivo { get; set; }
        public string NomeUsuario { get; set; }
        public DateTime DataInsercao { get; set; }
        public string MesInsercao { get; set; }
        public bool Status { get; set; }
    }
}
