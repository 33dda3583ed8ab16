namespace Lansazo.AlphaBook.Dominio
{
    /// <summary>
    /// Categoria de contato; pode ter uma categoria pai.
    /// </summary>
    public class Categoria
    {
        public int Id { get; set; }
        public string Nome { get; set; }
        public int? CategoriaPaiId { get; set; }
        public string NomeCategoriaPai { get; set; }
    }
}
