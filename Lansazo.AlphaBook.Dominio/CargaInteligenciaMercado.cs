using System;

namespace Lansazo.AlphaBook.Dominio
{
    /// <summary>
    /// Planilha de inteligência de mercado enviada (nome, conteúdo e hash) ou a referência de uma
    /// carga já validada (IdStream) a efetivar ou cancelar.
    /// </summary>
    public class CargaInteligenciaMercado
    {
        public string NomeArquivo { get; set; }
        public byte[] ConteudoArquivo { get; set; }
        public string Hash { get; set; }
        public string ReferenciaSharepoint { get; set; }
        public int idSessaoUsuario { get; set; }
        public Guid IdStream { get; set; }
    }
}
