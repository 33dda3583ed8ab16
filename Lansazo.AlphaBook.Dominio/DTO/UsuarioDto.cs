namespace Lansazo.AlphaBook.Dominio.DTO
{
    public class UsuarioDto
    {
        public int Id { get; set; }
        public string Login { get; set; }
        public string Nome { get; set; }
        public string Sobrenome { get; set; }
        public string Email { get; set; }
        public string Dominio { get; set; }
        public string Funcao { get; set; }
        public bool Administrador { get; set; }
        public bool Inativo { get; set; }
        /// <summary>
        /// Na estrutura (J47): os projetos de que ele é responsável, nos status do filtro.
        /// </summary>
        public int QuantidadeProjetos { get; set; }
        public int IdCargo { get; set; }
        public string Cargo { get; set; }
        public long DepartamentoId { get; set; }
        public string Departamento { get; set; }
        public long? DepartamentoAnteriorId { get; set; }
        public int? IdUsuarioSuperior { get; set; }
        public int? IdUsuarioSuperiorAnterior { get; set; }
        public string NomeUsuarioSuperior { get; set; }

        public string NomeCompleto
        {
            get { return (Nome + " " + Sobrenome).Trim(); }
        }
    }
}
