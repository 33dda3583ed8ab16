namespace Lansazo.AlphaBook.Dominio.DTO
{
    /// <summary>
    /// Documento encontrado na busca ou navegação da taxonomia (ResultadoBuscaDocumentoModel).
    /// </summary>
    public class DocumentoDto
    {
    }
}
