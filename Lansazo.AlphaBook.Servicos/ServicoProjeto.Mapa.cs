using System.Collections.Generic;
using System.Data;
using System.Linq;
using Dapper;
using Lansazo.AlphaBook.Dominio.DTO.Projeto;

namespace Lansazo.AlphaBook.Servicos
{
    /// <summary>
    /// O polígono do terreno no mapa e no KML (J45, J46). O terreno é o próprio projeto: o Id de
    /// DadosTerrenoDto é o do projeto.
    /// </summary>
    public partial class ServicoProjeto
    {
        /// <summary>
        /// Troca o polígono do terreno pelas coordenadas dadas (as do KML importado).
        /// </summary>
        public void SalvarCoordenadas(long projetoId, IEnumerable<CoordenadaTerreno> coordenadas)
        {
            using (var transacao = Conexao.BeginTransaction())
            {
                GravarCoordenadas(projetoId, coordenadas, transacao);
                transacao.Commit();
            }
        }

        private void GravarCoordenadas(long projetoId, IEnumerable<CoordenadaTerreno> coordenadas, IDbTransaction transacao)
        {
            Conexao.Execute("delete from projeto_coordenada where projeto_id = @projetoId", new { projetoId }, transacao);
            Conexao.Execute(@"insert into projeto_coordenada (projeto_id, ordem, latitude, longitude)
                              values (@projetoId, @Ordem, @Latitude, @Longitude)",
                            coordenadas.Select(c => new { projetoId, c.Ordem, c.Latitude, c.Longitude }), transacao);
        }

        /// <summary>
        /// Os vértices do polígono do terreno, na ordem.
        /// </summary>
        public IEnumerable<CoordenadaTerreno> ObterCoordenadasTerreno(long terrenoId)
        {
            return Conexao.Query<CoordenadaTerreno>(
                "select latitude, longitude, ordem from projeto_coordenada where projeto_id = @terrenoId order by ordem", new { terrenoId }).ToList();
        }
    }
}
