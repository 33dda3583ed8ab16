/*
 * Codes of sections, features and actions; an Autorizacao pairs one of each with a department and
 * an administrator flag to say whether that profile may act.
 */
namespace Lansazo.AlphaBook.Dominio
{
    public enum Secao
    {
        /// <summary>
        /// Zero, the default of an unset Secao field.
        /// </summary>
        Indefinida = 0,
        Portal = 1,
        Controle = 2,
        HomeInicial = 3,
        HomeProjeto = 4,
        Projeto = 5,
        Protocolo = 6,
        Relacionamento = 7
    }

    public enum Funcionalidade
    {
        Aba_Planejamento_Clima = 1,
        Cidade = 2,
        Classificacao = 3,
        Contato = 4,
        Faq = 5,
        GestaoDeConteudo = 6,
        Produto = 7,
        Protocolo = 8,
        StatusProjeto = 9,
        StatusProtocolo = 10,
        Taxonomia = 11,
        Timeline = 12,
        Uso = 13,
        Usuario = 14,
        VisualizarPost = 15,
        exportarContatoEscritorio = 16
    }

    public enum Acao
    {
        Visualizar = 1,
        Inserir = 2,
        Alterar = 3,
        Excluir = 4,
        Criar = 5,
        Compartilhar = 6,
        /// <summary>
        /// Deleting protocol postings splits into two actions: one's own posting, or anyone's.
        /// </summary>
        ExcluirPropriaPostagemNoProtocolo = 7,
        ExcluirQualquerPostagemNoProtocolo = 8
    }
}
