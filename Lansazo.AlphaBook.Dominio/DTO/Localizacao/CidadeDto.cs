namespace Lansazo.AlphaBook.Dominio.DTO.Localizacao
{
    public class CidadeDto
    {
        public int Id { get; set; }
        public string Nome { get; set; }
    }
}
