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

        /// <summary>
        /// A foto de perfil: a referência na biblioteca, o nome do arquivo enviado e o id dele no
        /// banco (arquivo_stream; vazio sem foto).
        /// </summary>
        public string FotoPerfilReferencia { get; set; }
        public string FotoPerfilOriginal { get; set; }
        public System.Guid IdStream { get; set; }

        public string NomeCompleto
        {
            get { return (Nome + " " + Sobrenome).Trim(); }
        }

        /// <summary>
        /// O número da linha na lista da migração da biblioteca (a partir de 1).
        /// </summary>
        public long ColIndex { get; set; }
    }
}
