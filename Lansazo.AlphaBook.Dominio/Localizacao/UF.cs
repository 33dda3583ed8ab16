namespace Lansazo.AlphaBook.Dominio.Localizacao
{
    /// <summary>
    /// Unidade da federação; o Id é a sigla.
    /// </summary>
    public class UF
    {
        public string Id { get; set; }
        public string Nome { get; set; }
    }
}
