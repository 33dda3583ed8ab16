namespace Lansazo.AlphaBook.Dominio.DTO
{
    /// <summary>
    /// Tipo de telefone (tabela tipo_telefone), para a escolha na tela do contato.
    /// </summary>
    public class TipoTelefoneDto
    {
        public int IdTipoTelefone { get; set; }
        public string Descricao { get; set; }
    }
}
