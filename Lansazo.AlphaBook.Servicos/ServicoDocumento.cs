using System;
using System.Collections.Generic;
using Lansazo.AlphaBook.Dominio;
using Lansazo.AlphaBook.Dominio.DTO;
using Lansazo.AlphaBook.Servicos.Contratos;

namespace Lansazo.AlphaBook.Servicos
{
    public class ServicoDocumento : ServicoBase, IServicoDocumento
    {
        public IEnumerable<TaxonomiaDto> ListarTaxonomiaDocumentos(long? taxonomiaId, long? departamentoId, string termo, int? ordenacao, int? tipo, int pagina, int? tamanhoPagina, bool template)
        {
            throw new NotImplementedException();
        }
    }
}
