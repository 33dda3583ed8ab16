namespace Lansazo.AlphaBook.Dominio.DTO
{
    /// <summary>
    /// Resultado da validação de acesso de um login ao portal.
    /// </summary>
    public class AcessoSistema
    {
        public bool PossuiAcesso { get; set; }
        public Usuario Usuario { get; set; }
    }
}
