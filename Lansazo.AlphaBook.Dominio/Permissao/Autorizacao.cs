namespace Lansazo.AlphaBook.Dominio.Permissao
{
    /// <summary>
    /// Permissão de um perfil (departamento, administrador ou não): a ação que ele pode executar numa funcionalidade de uma seção.
    /// </summary>
    public class Autorizacao
    {
        public long DepartamentoId { get; set; }
        public bool Administrador { get; set; }
        public Secao Secao { get; set; }
        public Funcionalidade Funcionalidade { get; set; }
        public Acao Acao { get; set; }
        public bool Permitido { get; set; }
    }
}
