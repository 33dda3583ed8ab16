namespace Lansazo.AlphaBook.Dominio.DTO
{
    public class StatusProjetoDto
    {
        public long Id { get; set; }
        public string Nome { get; set; }
        public long DepartamentoId { get; set; }
        public string NomeDepartamento { get; set; }

        public StatusProjeto CriarDominio()
        {
            return new StatusProjeto { Id = Id, Nome = Nome, Departamento = new Departamento { Id = DepartamentoId } };
        }
    }
}
