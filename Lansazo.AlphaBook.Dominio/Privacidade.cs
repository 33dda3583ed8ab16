namespace Lansazo.AlphaBook.Dominio
{
    public class Privacidade
    {
        public int? Id { get; set; }
        public string Nome { get; set; }

        /// <summary>
        /// Privacidade da postagem dirigida a um departamento (departamento_privacidade_id).
        /// </summary>
        public const int Departamento = 3;

        /// <summary>
        /// Privacidade da postagem dirigida a usuários específicos (postagem_usuario).
        /// </summary>
        public const int UsuariosEspecificos = 5;
    }
}
