using System.Collections.Generic;
using System.ServiceModel;
using Lansazo.AlphaBook.Dominio.DTO.Projeto;

namespace Lansazo.AlphaBook.Servicos.Contratos
{
    /// <summary>
    /// Projetos: o polígono do terreno no mapa e no KML (J45, J46).
    /// </summary>
    public partial interface IServicoProjeto
    {
        [OperationContract]
        void SalvarCoordenadas(long projetoId, IEnumerable<CoordenadaTerreno> coordenadas);

        [OperationContract]
        IEnumerable<CoordenadaTerreno> ObterCoordenadasTerreno(long terrenoId);
    }
}
