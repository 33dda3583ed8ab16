namespace Lansazo.AlphaBook.Dominio
{
    public class StatusProjeto
    {
        public long Id { get; set; }
        public string Nome { get; set; }
        public Departamento Departamento { get; set; }

        /// <summary>
        /// Status em que o projeto encerra o seu caminho no departamento; a estrutura (J47) conta
        /// de início só os projetos nos outros.
        /// </summary>
        public bool Final { get; set; }
    }
}
