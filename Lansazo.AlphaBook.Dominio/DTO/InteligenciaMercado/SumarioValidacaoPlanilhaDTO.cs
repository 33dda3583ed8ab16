using System.Collections.Generic;

namespace Lansazo.AlphaBook.Dominio.DTO.InteligenciaMercado
{
    /// <summary>
    /// Resultado da validação da planilha: a referência da carga e as contagens por cidade.
    /// </summary>
    public class SumarioValidacaoPlanilhaDTO
    {
        public string referenciaArquivo { get; set; }
        public int NumeroCidadesIncluidas { get; set; }
        public int NumeroCidadesAtualizadas { get; set; }
        public int NumeroCidadesNaoCadastradas { get; set; }
        public List<ErrosPlanilhaDTO> erros { get; set; }
    }
}
