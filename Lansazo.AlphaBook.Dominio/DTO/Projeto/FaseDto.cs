namespace Lansazo.AlphaBook.Dominio.DTO.Projeto
{
    /// <summary>
    /// Tela de fases: quem é o responsável pelo projeto e quem a vê.
    /// </summary>
    public class FaseDto
    {
        public int? IdResponsavel { get; set; }
        public int IdUsuarioLogado { get; set; }
    }
}
