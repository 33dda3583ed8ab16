namespace Lansazo.AlphaBook.Dominio.DTO
{
    /// <summary>
    /// Localidade da busca por nome: Tipo "C" é uma cidade, e o Classificador, a sigla do estado dela.
    /// </summary>
    public class LocalidadeDto
    {
        public int Id { get; set; }
        public string Nome { get; set; }
        public string Tipo { get; set; }
        public string Classificador { get; set; }
    }
}
