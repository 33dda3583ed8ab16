using System;

namespace Lansazo.AlphaBook.Dominio.DTO
{
    /// <summary>
    /// Uma versão de um documento ou template (Versao 1 é a primeira).
    /// </summary>
    public class HistoricoArquivoDto
    {
        public long HistoricoId { get; set; }
        public long IdArquivo { get; set; }
        public int Versao { get; set; }
        public string NomeArquivo { get; set; }
        public string Referencia { get; set; }
        public Guid IdStream { get; set; }
        public long Tamanho { get; set; }
        public string Observacao { get; set; }
        public long PostagemId { get; set; }
        public string Usuario { get; set; }
        public DateTime DataCriacao { get; set; }

        /// <summary>
        /// O número da linha na lista da migração da biblioteca (a partir de 1).
        /// </summary>
        public long ColIndex { get; set; }

        /// <summary>
        /// Preenchidos pela tela: o usuário é administrador (pode excluir) e o nome do departamento dele.
        /// </summary>
        public bool UsuarioAdministrador { get; set; }
        public string Departamento { get; set; }
    }
}
