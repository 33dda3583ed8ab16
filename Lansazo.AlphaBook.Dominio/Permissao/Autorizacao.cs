namespace Lansazo.AlphaBook.Dominio.Permissao
{
    /// <summary>
    /// Permissão de um perfil: a ação que ele pode executar numa funcionalidade de uma seção.
    /// </summary>
    public class Autorizacao
    {
        public Secao Secao { get; set; }
        public Funcionalidade Funcionalidade { get; set; }
        public Acao Acao { get; set; }
    }
}
