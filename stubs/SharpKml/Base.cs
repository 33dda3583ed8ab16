// Stand-in for SharpKml.Base (not served): o ponto (Vector), a cor ARGB do KML (Color32) e o
// leitor de KML (Parser), que monta do XML o polígono e o seu anel externo.
using System;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;
using SharpKml.Dom;

namespace SharpKml.Base
{
    public class Vector
    {
        public Vector(double latitude, double longitude)
        {
            Latitude = latitude;
            Longitude = longitude;
        }

        public double Latitude { get; set; }
        public double Longitude { get; set; }
        public double? Altitude { get; set; }
    }

    /// <summary>
    /// Cor na ordem do KML: alfa, azul, verde, vermelho (escrita "aabbggrr" em hexadecimal).
    /// </summary>
    public struct Color32
    {
        private readonly byte[] _componentes;

        public Color32(byte alpha, byte blue, byte green, byte red)
        {
            _componentes = new[] { alpha, blue, green, red };
        }

        public override string ToString()
        {
            return string.Concat((_componentes ?? new byte[4]).Select(c => c.ToString("x2")));
        }
    }

    /// <summary>
    /// Lê um texto KML. Root é o elemento raiz quando é um Polygon (com o anel externo e as suas
    /// coordenadas); outro elemento dá Root null. Um texto que não é XML lança XmlException.
    /// </summary>
    public class Parser
    {
        public Element Root { get; private set; }

        public void ParseString(string xml, bool namespaces)
        {
            Root = Ler(XElement.Parse(xml), namespaces);
        }

        private static Element Ler(XElement elemento, bool namespaces)
        {
            if (namespaces && elemento.Name.Namespace != Element.Kml)
            {
                return null;
            }

            var filhos = elemento.Elements().Select(e => Ler(e, namespaces)).Where(e => e != null).ToList();

            switch (elemento.Name.LocalName)
            {
                case "Polygon":
                    return new Polygon { OuterBoundary = filhos.OfType<OuterBoundary>().FirstOrDefault() };
                case "outerBoundaryIs":
                    return new OuterBoundary { LinearRing = filhos.OfType<LinearRing>().FirstOrDefault() };
                case "LinearRing":
                    return new LinearRing { Coordinates = filhos.OfType<CoordinateCollection>().FirstOrDefault() ?? new CoordinateCollection() };
                case "coordinates":
                    return new CoordinateCollection(elemento.Value
                        .Split(new[] { ' ', '\t', '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries)
                        .Select(LerPonto));
                default:
                    return null;
            }
        }

        /// <summary>
        /// Um ponto do KML: "longitude,latitude[,altitude]".
        /// </summary>
        private static Vector LerPonto(string texto)
        {
            var valores = texto.Split(',').Select(v => double.Parse(v, CultureInfo.InvariantCulture)).ToArray();
            var ponto = new Vector(valores[1], valores[0]);

            if (valores.Length > 2)
            {
                ponto.Altitude = valores[2];
            }

            return ponto;
        }
    }
}
