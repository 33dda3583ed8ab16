using System.Collections.Generic;
using System.ServiceModel;
using Lansazo.AlphaBook.Dominio;
using Lansazo.AlphaBook.Dominio.DTO;

namespace Lansazo.AlphaBook.Servicos.Contratos
{
    [ServiceContract]
    public interface IServicoDocumento
    {
        [OperationContract]
        IEnumerable<TaxonomiaDto> ListarTaxonomiaDocumentos(long? taxonomiaId, long? departamentoId, string termo, int? ordenacao, int? tipo, int pagina, int? tamanhoPagina, bool template);
    }
}
