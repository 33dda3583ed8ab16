namespace Lansazo.AlphaBook.Dominio
{
    public enum TipoPessoa
    {
        F = 1,
        J = 2,
        PessoaFisica = F
    }

    /// <summary>
    /// Tipos de telefone que o código nomeia (tabela tipo_telefone): 1 comercial, 3 celular.
    /// </summary>
    public enum TipoTelefone
    {
        PessoaFisica = 1,
        Celular = 3
    }

    /// <summary>
    /// Quem vê os dados confidenciais do contato (telefones, e-mail, endereço e observações), além
    /// de quem o cadastrou; sem valor (0), todos.
    /// </summary>
    public enum ConfidencialidadeContato
    {
        PublicoSomenteParaMim = 1,
        Departamento = 2,
        Usuarios = 3
    }
}
