/*
 * Supports the project map page and the import and export of a land polygon as KML. When a project
 * Id is given, the constructor uses the project service to load that project's name, city and
 * state, location flag and edit permission. It also always loads the department's project statuses
 * and the contact categories. LerKml reads an uploaded KML stream into numbered coordinates, and
 * GerarKml writes coordinates back out as a styled KML document. On export the first point of the
 * list closes the ring, which matches the closing point that LerKml drops on import.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using Lansazo.AlphaBook.Dominio.DTO;
using Resource.Core.Extensions;
using Lansazo.AlphaBook.Dominio.DTO.Projeto;
using Lansazo.AlphaBook.Dominio;
using Lansazo.AlphaBook.Servicos.Contratos;
using Resource.Services;
using SharpKml.Dom;
using SharpKml.Engine;

namespace Lansazo.AlphaBook.Models.Home
{
    public class MapaModel
    {
        /// <summary>
        /// Local name of the element LerKml looks for, compared without its namespace.
        /// </summary>
        private const string TokenPoligono = "Polygon";

        public IEnumerable<Categoria> CategoriasContatos { get; set; }
        public IEnumerable<StatusProjeto> StatusProjetos { get; set; }
        public string NomeProjeto { get; set; }
        public string CidadeEstadoProjeto { get; set; }
        public string Departamento { get; set; }
        public bool HomeInicial { get; set; }
        public bool PossuiLocalizacao { get; set; }
        
        public MapaModel(long? projetoId, long departamentoId, string nomeDepartamento, int usuarioId)
        {
            using (var clientProjeto = new Client<IServicoProjeto>())
            {
                // Without a project, only the statuses, categories and department name are filled,
                // and the project fields keep their defaults. Example: Cidade "Campinas" and
                // Estado "SP" give CidadeEstadoProjeto "Campinas - SP".
                if (projetoId != null)
                {
                    var projeto = clientProjeto.Proxy.ObterProjeto(projetoId.Value, usuarioId);
                    NomeProjeto = projeto.Nome;
                    CidadeEstadoProjeto = string.Format("{0} - {1}", projeto.Cidade, projeto.Estado);
                    PossuiLocalizacao = projeto.Localizacao;
                    DonoSuperiorOuAdministrador = clientProjeto.Proxy.ObterPermissaoAlteracao(projetoId.Value, usuarioId);
                }
                // Statuses are listed for the department whether or not a project is given, with
                // no value passed as the first filter.
                StatusProjetos = clientProjeto.Proxy.ListarStatusProjeto(default(long?), departamentoId);
            }
            using (var clientContato = new Client<IServicoContato>())
            {
                CategoriasContatos = clientContato.Proxy.ListarCategoria();
            }
            Departamento = nomeDepartamento;
        }

        public bool Edicao { get; set; }
        public bool DonoSuperiorOuAdministrador { get; set; }

        /// <summary>
        /// Returns null in each of these cases: a missing stream, blank text, a document with no
        /// Polygon, a ring with no coordinates, or any exception (malformed XML, a root that is not
        /// a Polygon, a missing boundary). Callers cannot tell these cases apart and only need to
        /// test for null.
        /// </summary>
        public static IEnumerable<CoordenadaTerreno> LerKml(Stream stream)
        {
            if (stream == null)
            {
                return null;
            }

            try
            {
                // The whole stream is read as text, starting from its current position.
                string texto = new StreamReader(stream).ReadToEnd();
                if (string.IsNullOrWhiteSpace(texto))
                {
                    return null;
                }

                // Only the first Polygon element, whatever its attributes or namespace prefix, is
                // taken from the document and parsed on its own (with the namespaces it uses).
                var elemento = System.Xml.Linq.XDocument.Parse(texto).Descendants().FirstOrDefault(e => e.Name.LocalName == TokenPoligono);
                if (elemento == null)
                {
                    return null;
                }

                // Serializing the element on its own gives SharpKml a fragment whose root is the
                // Polygon, and the cast below depends on that.
                string textoLimpo = elemento.ToString();
                var parser = new SharpKml.Base.Parser();
                parser.ParseString(textoLimpo, false); 
                var polygon = (Polygon)parser.Root;
                if (!polygon.OuterBoundary.LinearRing.Coordinates.Any())
                {
                    return null;
                }

                // Points are numbered from 1 in ring order. Distinct keeps the first point with
                // each latitude and longitude. For a closed ring A,B,C,A this gives A=1, B=2, C=3,
                // and the closing A is dropped. The list is built here, once, so the numbers hold
                // however many times the caller reads it.
                int ordem = 1;
                return polygon.OuterBoundary.LinearRing.Coordinates.Select(c => new CoordenadaTerreno { Latitude = (decimal)c.Latitude, Longitude = (decimal)c.Longitude, Ordem = ordem++ }).Distinct(new KeyEqualityComparer<CoordenadaTerreno>(x => new { x.Latitude, x.Longitude })).ToList();
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Builds an in-memory KML file for a land outline, named after the project code and name,
        /// and returns null when there are no coordinates.
        /// </summary>
        public static Stream GerarKml(IEnumerable<CoordenadaTerreno> coordenadas, DadosTerrenoDto terreno)
        {
            if (!coordenadas.HasItems())
            {
                return null;
            }

            #region "Style da placemark"

                // The ids link the pieces together. The placemark's StyleUrl points to this map,
                // and the map's Normal and Highlight pairs point to the two styles below by their
                // ids, so renaming an id means renaming every reference to it.
                var styleMaps = new StyleMapCollection { Id = "m_ylw-pushpin" };
                #region "StyleMaps"
                styleMaps.Add(new Pair { State = StyleState.Normal, StyleUrl = new Uri("#s_ylw-pushpin", UriKind.Relative) });
                styleMaps.Add(new Pair { State = StyleState.Highlight, StyleUrl = new Uri("#s_ylw-pushpin_hl", UriKind.Relative) });
                #endregion 

                var style = new Style { Id = "s_ylw-pushpin" };
                #region "Style"

                    var icone = new IconStyle { Icon = new IconStyle.IconLink(new Uri("http://maps.google.com/mapfiles/kml/pushpin/ylw-pushpin.png")), Scale = 1.1 };
                    icone.Hotspot = new Hotspot { X = 20, Y = 2, XUnits = Unit.Pixel, YUnits = Unit.Pixel };
                    style.Icon = icone;
                    style.Polygon = new PolygonStyle { Fill = false };
                    style.Line = new LineStyle { Color = new SharpKml.Base.Color32(255, 0, 0, 255), Width = 2 };

                #endregion
                // The highlight style is the same as the normal one except for a larger icon
                // scale, 1.3 instead of 1.1.
                var style2 = new Style { Id = "s_ylw-pushpin_hl" };
                #region "Style2"
                    var icone2 = new IconStyle { Icon = new IconStyle.IconLink(new Uri("http://maps.google.com/mapfiles/kml/pushpin/ylw-pushpin.png")), Scale = 1.3 };
                    icone2.Hotspot = new Hotspot { X = 20, Y = 2, XUnits = Unit.Pixel, YUnits = Unit.Pixel };
                    style2.Icon = icone2;
                    style2.Polygon = new PolygonStyle { Fill = false };
                    style2.Line = new LineStyle { Color = new SharpKml.Base.Color32(255, 0, 0, 255), Width = 2 };
                #endregion

            #endregion

            #region "Criar poligono"
                // Example: points A, B, C become vectors A, B, C, A, because a KML LinearRing must
                // end where it starts.
                var vectors = coordenadas.Select(c => new SharpKml.Base.Vector((double)c.Latitude, (double)c.Longitude)).ToList();

                var coordenadaFechamento = coordenadas.First();
                vectors.Add(new SharpKml.Base.Vector((double)coordenadaFechamento.Latitude, (double)coordenadaFechamento.Longitude));
                var borda = new OuterBoundary { LinearRing = new LinearRing { Coordinates = new CoordinateCollection(vectors) } };

                var polygon = new Polygon { Extrude = true, AltitudeMode = AltitudeMode.RelativeToGround, OuterBoundary = borda, Tessellate = true };
                
            #endregion

            var placemarkContrato = new Placemark
            {
                Name = string.Format("{0} - {1}", terreno.ProjetoCodigo, terreno.ProjetoNome),
                Open = true,
                Geometry = polygon,
                StyleUrl = new Uri("#m_ylw-pushpin", UriKind.Relative)
            };
            // Example: code "P01" and name "Centro" give the placemark name "P01 - Centro" and the
            // document name "P01_Centro.kml".
            var documentContrato = new Document { Name = string.Format("{0}_{1}.kml", terreno.ProjetoCodigo, terreno.ProjetoNome), Open = true };
            documentContrato.AddStyle(style);
            documentContrato.AddStyle(style2);
            documentContrato.AddStyle(styleMaps);
            documentContrato.AddFeature(placemarkContrato);
            var contratoKml = new Kml { Feature = documentContrato };

            // The file is saved into one stream, and its bytes are then copied into a new
            // MemoryStream. That copy starts at position 0, so the caller can read it from the
            // beginning without seeking.
            var stream = new MemoryStream();
            var arquivoKml = KmlFile.Create(contratoKml, false);
            arquivoKml.Save(stream);

            return new MemoryStream(stream.ToArray());
        }
    }
}
