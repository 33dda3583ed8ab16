namespace Lansazo.AlphaBook.Dominio
{
    /// <summary>
    /// Classificações de taxonomia (tabela classificacao_taxonomia) que o código nomeia.
    /// </summary>
    public static class TaxonomiaClassificacao
    {
        public enum ListaClassificacao
        {
            Arquivos = 1
        }
    }
}
