namespace Lansazo.AlphaBook.Dominio
{
    /// <summary>
    /// Um usuário na hierarquia do departamento (o filtro de usuários dos relatórios): Nivel 0 é
    /// quem não tem superior no departamento, 1 os subordinados dele e assim por diante.
    /// </summary>
    public class HierarquiaUsuario
    {
        public int Id { get; set; }
        public string Nome { get; set; }
        public int Nivel { get; set; }
    }
}
