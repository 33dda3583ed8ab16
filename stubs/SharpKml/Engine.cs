// Stand-in for SharpKml.Engine (not served): o arquivo KML que grava o documento em XML UTF-8.
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Linq;
using SharpKml.Dom;

namespace SharpKml.Engine
{
    public class KmlFile
    {
        private readonly Element _raiz;

        private KmlFile(Element raiz)
        {
            _raiz = raiz;
        }

        public static KmlFile Create(Element root, bool duplicates)
        {
            return new KmlFile(root);
        }

        /// <summary>
        /// Grava o KML no stream, que fica aberto.
        /// </summary>
        public void Save(Stream stream)
        {
            var configuracao = new XmlWriterSettings { Encoding = new UTF8Encoding(false), Indent = true, CloseOutput = false };

            using (var escritor = XmlWriter.Create(stream, configuracao))
            {
                new XDocument(_raiz.ParaXml()).Save(escritor);
            }
        }
    }
}
