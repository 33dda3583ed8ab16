using System.Collections.Generic;
using Lansazo.AlphaBook.Dominio.DTO;

namespace Lansazo.AlphaBook.Models.Home
{
    /// <summary>
    /// Cria a model de retorno da Busca da taxonomia doc
    /// </summary>
    public class ResultadoBuscaDocumentoModel
    {
        /// <summary>
        /// Número do nível
        /// </summary>
        public int Nivel { get; set; }

        /// <summary>
        /// Documentos encontrados na busca ou navegação
        /// </summary>
        public List<DocumentoDto> Documentos { get; set; }

        /// <summary>
        /// Informação do breadcrumb
        /// </summary>
        public List<NavegacaoDocumentoModel> Navegacao { get; set; }

        /// <summary>
        /// Hash do item escolhido na navegacao da taxonomia
        /// </summary>
        public string HashInicial { get; set; }

        /// <summary>
        /// Informção da Sessão do Serviço
        /// </summary>
        public string ControleSessao { get; set; }

        /// <summary>
        /// Foto do Projeto que a taxonomia está sendo carregada
        /// </summary>
        public string TileProjeto { get; set; }

        /// <summary>
        /// Exibe o mini-grid da taxonomia no ínici ou da busca do campo de texto
        /// </summary>
        public bool BuscaTermo { get; set; }

        /// <summary>
        /// Exibe os elementos do grid se o usuario for adminstrador do projeto
        /// </summary>
        public bool UsuarioAdministrador { get; set; }

        /// <summary>
        /// Project whose taxonomy is being browsed or searched.
        /// </summary>
        public long ProjetoId { get; set; }
    }

    /// <summary>
    /// Representa os arquivos do manual e manuais itens
    /// </summary>
    public class ResultadoArquivosManuais
    {
        /// <summary>
        /// Name of the manual whose files and items are listed below.
        /// </summary>
        public string NomeDocumento { get; set; }

        /// <summary>
        /// Documentos encontrados na busca ou navegação
        /// </summary>
        public List<ArquivosManuais> Documentos { get; set; }

        /// <summary>
        /// Documentos encontrados na busca ou navegação dos itens 
        /// </summary>
        public List<ArquivosManuaisItens> DocumentosItens { get; set; }
    }
}
