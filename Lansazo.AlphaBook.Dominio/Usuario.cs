namespace Lansazo.AlphaBook.Dominio
{
    public class Usuario
    {
        public int? Id { get; set; }
        public string Login { get; set; }
        public string Nome { get; set; }
        public string Sobrenome { get; set; }
        public string Email { get; set; }
        public bool Administrador { get; set; }
        public Cargo Cargo { get; set; }
        public Departamento Departamento { get; set; }
    }
}
