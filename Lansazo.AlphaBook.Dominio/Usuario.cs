/*
 * User account: login, names and e-mail, admin and inactive flags with an inactivation date, and
 * links to a role, a department and a coordinating user.
 */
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
        public bool Inativo { get; set; }
        public System.DateTime? DataInativacao { get; set; }
        public Cargo Cargo { get; set; }
        public Departamento Departamento { get; set; }
        public long? DepartamentoAnteriorId { get; set; }
        public Usuario Coordenador { get; set; }
        /// <summary>
        /// Unlike the nullable previous department id, this is a plain int, so when unset it stays
        /// 0.
        /// </summary>
        public int IdUsuarioCoordenadorAnterior { get; set; }
        public string Dominio { get; set; }
        public string Funcao { get; set; }
    }
}
