namespace Lansazo.AlphaBook.Dominio.DTO
{
    /// <summary>
    /// O status com o departamento; é também o StatusProjeto das listas de status (o mapa).
    /// </summary>
    public class StatusProjetoDto : StatusProjeto
    {
        public long DepartamentoId { get; set; }
        public string NomeDepartamento { get; set; }

        public StatusProjeto CriarDominio()
        {
            return new StatusProjeto { Id = Id, Nome = Nome, Final = Final, Departamento = new Departamento { Id = DepartamentoId } };
        }
    }
}
