namespace Lansazo.AlphaBook.Dominio.DTO.Projeto
{
    /// <summary>
    /// O que o contador de um projeto conta.
    /// </summary>
    public enum TipoContador
    {
        Seguidores = 1,
        Contatos = 2,
        Fases = 3,
        CentrosCusto = 4
    }
}
