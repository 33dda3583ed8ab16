namespace Lansazo.AlphaBook.Dominio
{
    public class StatusProjeto
    {
        public long Id { get; set; }
        public string Nome { get; set; }
        public Departamento Departamento { get; set; }
    }
}
