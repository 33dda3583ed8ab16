namespace Lansazo.AlphaBook.Dominio
{
    /// <summary>
    /// Departamentos (tabela departamento) que o código nomeia: a Diretoria vê qualquer projeto.
    /// </summary>
    public enum Departamentos
    {
        Diretoria = 3
    }
}
