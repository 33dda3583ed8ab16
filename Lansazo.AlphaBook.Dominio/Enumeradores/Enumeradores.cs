namespace Lansazo.AlphaBook.Dominio.Enumeradores
{
    /// <summary>
    /// Códigos de tabelas de referência que o site nomeia.
    /// </summary>
    public static class Enumeradores
    {
        /// <summary>
        /// Cargos (tabela cargo) que podem imprimir a lista de contatos.
        /// </summary>
        public enum Cargo
        {
            Gerente = 2,
            Administrativo = 9,
            Corretor = 10
        }
    }
}
