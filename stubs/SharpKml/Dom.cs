// Stand-in for SharpKml.Dom (not served): os elementos KML que o mapa usa para exportar o
// polígono do terreno (documento, estilos, placemark, polígono e anel). Cada elemento se escreve
// como o XML do KML 2.2.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;
using SharpKml.Base;

namespace SharpKml.Dom
{
    public enum StyleState { Normal, Highlight }

    public enum AltitudeMode { ClampToGround, RelativeToGround, Absolute }

    public enum Unit { Fraction, Pixel, InsetPixel }

    public abstract class Element
    {
        internal static readonly XNamespace Kml = "http://www.opengis.net/kml/2.2";

        internal abstract XElement ParaXml();

        internal static XElement Criar(string nome, params object[] conteudo)
        {
            return new XElement(Kml + nome, conteudo);
        }

        /// <summary>
        /// O elemento simples com o valor como texto do KML; sem valor, nenhum elemento.
        /// </summary>
        internal static XElement Valor(string nome, object valor)
        {
            return valor == null ? null : Criar(nome, Texto(valor));
        }

        internal static string Texto(object valor)
        {
            if (valor is bool)
                return (bool)valor ? "1" : "0";
            if (valor is Uri)
                return ((Uri)valor).OriginalString;
            if (valor is Enum)
            {
                // O KML escreve as enumerações em camelCase; as unidades de pixel no plural.
                var nome = valor.ToString();
                return char.ToLowerInvariant(nome[0]) + nome.Substring(1) + (valor is Unit && (Unit)valor != Unit.Fraction ? "s" : "");
            }
            if (valor is IFormattable)
                return ((IFormattable)valor).ToString(valor is double ? "R" : null, CultureInfo.InvariantCulture);
            return valor.ToString();
        }
    }

    public abstract class KmlObject : Element
    {
        public string Id { get; set; }

        internal XElement CriarComId(string nome, params object[] conteudo)
        {
            var elemento = Criar(nome, conteudo);

            if (Id != null)
                elemento.SetAttributeValue("id", Id);

            return elemento;
        }
    }

    /// <summary>
    /// This stub's Feature holds only a name, open and a styleUrl. SharpKml's Feature has many more
    /// members, such as Description and Visibility.
    /// </summary>
    public abstract class Feature : KmlObject
    {
        public string Name { get; set; }
        public bool? Open { get; set; }
        public Uri StyleUrl { get; set; }

        internal object[] DadosFeature()
        {
            return new object[] { Valor("name", Name), Valor("open", Open), Valor("styleUrl", StyleUrl) };
        }
    }

    public class Document : Feature
    {
        private readonly List<StyleSelector> _estilos = new List<StyleSelector>();
        private readonly List<Feature> _features = new List<Feature>();

        public void AddStyle(StyleSelector style)
        {
            _estilos.Add(style);
        }

        public void AddFeature(Feature feature)
        {
            _features.Add(feature);
        }

        internal override XElement ParaXml()
        {
            return CriarComId("Document", DadosFeature(), _estilos.Select(e => e.ParaXml()), _features.Select(f => f.ParaXml()));
        }
    }

    public class Placemark : Feature
    {
        public Geometry Geometry { get; set; }

        internal override XElement ParaXml()
        {
            return CriarComId("Placemark", DadosFeature(), Geometry == null ? null : Geometry.ParaXml());
        }
    }

    public class Kml : Element
    {
        public Feature Feature { get; set; }

        internal override XElement ParaXml()
        {
            return Criar("kml", Feature == null ? null : Feature.ParaXml());
        }
    }

    public abstract class StyleSelector : KmlObject
    {
    }

    public class Style : StyleSelector
    {
        public IconStyle Icon { get; set; }
        public LineStyle Line { get; set; }
        public PolygonStyle Polygon { get; set; }

        /// <summary>
        /// Only the icon, line and polygon styles are written. SharpKml's Style also has label,
        /// balloon and list styles, which this stub lacks.
        /// </summary>
        internal override XElement ParaXml()
        {
            return CriarComId("Style", new Element[] { Icon, Line, Polygon }.Where(e => e != null).Select(e => e.ParaXml()));
        }
    }

    public class StyleMapCollection : StyleSelector
    {
        private readonly List<Pair> _pares = new List<Pair>();

        public void Add(Pair pair)
        {
            _pares.Add(pair);
        }

        internal override XElement ParaXml()
        {
            return CriarComId("StyleMap", _pares.Select(p => p.ParaXml()));
        }
    }

    public class Pair : KmlObject
    {
        public StyleState? State { get; set; }
        public Uri StyleUrl { get; set; }

        internal override XElement ParaXml()
        {
            return CriarComId("Pair", Valor("key", State), Valor("styleUrl", StyleUrl));
        }
    }

    public class IconStyle : KmlObject
    {
        public double? Scale { get; set; }
        public IconLink Icon { get; set; }
        public Hotspot Hotspot { get; set; }

        internal override XElement ParaXml()
        {
            return CriarComId("IconStyle", Valor("scale", Scale), Icon == null ? null : Icon.ParaXml(), Hotspot == null ? null : Hotspot.ParaXml());
        }

        public class IconLink : Element
        {
            public IconLink(Uri href)
            {
                Href = href;
            }

            public Uri Href { get; set; }

            internal override XElement ParaXml()
            {
                return Criar("Icon", Valor("href", Href));
            }
        }
    }

    public class Hotspot : Element
    {
        public double X { get; set; }
        public double Y { get; set; }
        public Unit XUnits { get; set; }
        public Unit YUnits { get; set; }

        internal override XElement ParaXml()
        {
            return Criar("hotSpot", new XAttribute("x", Texto(X)), new XAttribute("y", Texto(Y)),
                new XAttribute("xunits", Texto(XUnits)), new XAttribute("yunits", Texto(YUnits)));
        }
    }

    public class PolygonStyle : KmlObject
    {
        public bool? Fill { get; set; }

        internal override XElement ParaXml()
        {
            return CriarComId("PolyStyle", Valor("fill", Fill));
        }
    }

    public class LineStyle : KmlObject
    {
        public Color32? Color { get; set; }
        public double? Width { get; set; }

        internal override XElement ParaXml()
        {
            return CriarComId("LineStyle", Valor("color", Color), Valor("width", Width));
        }
    }

    public abstract class Geometry : KmlObject
    {
    }

    public class Polygon : Geometry
    {
        public bool? Extrude { get; set; }
        public bool? Tessellate { get; set; }
        public AltitudeMode? AltitudeMode { get; set; }
        public OuterBoundary OuterBoundary { get; set; }

        /// <summary>
        /// Only the outer boundary is written. SharpKml's Polygon can also hold inner boundaries,
        /// and this stub has no member for them.
        /// </summary>
        internal override XElement ParaXml()
        {
            return CriarComId("Polygon", Valor("extrude", Extrude), Valor("tessellate", Tessellate), Valor("altitudeMode", AltitudeMode),
                OuterBoundary == null ? null : OuterBoundary.ParaXml());
        }
    }

    public class OuterBoundary : Element
    {
        public LinearRing LinearRing { get; set; }

        internal override XElement ParaXml()
        {
            return Criar("outerBoundaryIs", LinearRing == null ? null : LinearRing.ParaXml());
        }
    }

    public class LinearRing : Geometry
    {
        public CoordinateCollection Coordinates { get; set; }

        internal override XElement ParaXml()
        {
            return CriarComId("LinearRing", Coordinates == null ? null : Coordinates.ParaXml());
        }
    }

    /// <summary>
    /// Os pontos de uma geometria, escritos "longitude,latitude[,altitude]" separados por espaço.
    /// </summary>
    public class CoordinateCollection : Element, IEnumerable<Vector>
    {
        private readonly List<Vector> _pontos;

        public CoordinateCollection()
        {
            _pontos = new List<Vector>();
        }

        public CoordinateCollection(IEnumerable<Vector> points)
        {
            _pontos = points.ToList();
        }

        public IEnumerator<Vector> GetEnumerator()
        {
            return _pontos.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        internal override XElement ParaXml()
        {
            return Criar("coordinates", string.Join(" ", _pontos.Select(p =>
                Texto(p.Longitude) + "," + Texto(p.Latitude) + (p.Altitude.HasValue ? "," + Texto(p.Altitude.Value) : ""))));
        }
    }
}
