using Lansazo.AlphaBook.Dominio.DTO.InteligenciaMercado;

namespace Lansazo.AlphaBook.Dominio.DTO
{
    /// <summary>
    /// Dados de mercado da cidade do projeto (J20): os parâmetros de mercado dessa cidade.
    /// </summary>
    public class DadosCidadeDto : ParametroMercadoDTO
    {
    }
}
