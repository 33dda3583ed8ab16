namespace Lansazo.AlphaBook.Dominio
{
    /// <summary>
    /// A cidade base do usuário (a do clima da página inicial), com a UF escolhida.
    /// </summary>
    public class CidadeBase
    {
        public Localizacao.Cidade Cidade { get; set; }
    }
}
