using System;

namespace Lansazo.AlphaBook.Dominio.DTO
{
    /// <summary>
    /// Um arquivo guardado no banco (tabela arquivo_stream), pelo seu id: o conteúdo, o nome
    /// original, a extensão, o hash MD5 e a tabela do registro a que pertence.
    /// </summary>
    public class ImageStreamFileMigracaoDto
    {
        public Guid ImagemId { get; set; }
        public string ImagemOriginalNome { get; set; }
        public string ImagemExtensao { get; set; }
        public byte[] ArquivoBytes { get; set; }
        public string Hash { get; set; }
        public string Tabela { get; set; }
        public int IdUsuario { get; set; }
        public bool SaveResult { get; set; }
        public string ErrorMessage { get; set; }
    }
}
