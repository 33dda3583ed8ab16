namespace Lansazo.AlphaBook.Dominio
{
    /// <summary>
    /// Clima da cidade do projeto ou do usuário (J03): a leitura atual do serviço de clima, e se o
    /// usuário pode ver o quadro. Sem leitura (cidade desconhecida), só a cidade.
    /// </summary>
    public class Clima
    {
        public bool TemPermissao { get; set; }
        public string Cidade { get; set; }
        public string Descricao { get; set; }
        public decimal? Temperatura { get; set; }
        public decimal? TemperaturaMinima { get; set; }
        public decimal? TemperaturaMaxima { get; set; }
        public int? Umidade { get; set; }
    }
}
