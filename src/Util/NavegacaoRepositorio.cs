/*
 * Converts ControleSessaoNavegacao to and from a JSON string with JavaScriptSerializer, so
 * navigation state can travel as text; each call creates its own serializer and nothing is shared.
 */
using System.Web.Script.Serialization;
using Lansazo.AlphaBook.Models;
using Lansazo.AlphaBook.Models.Home;

namespace Lansazo.AlphaBook.Util
{
    public static class NavegacaoRepositorio
    {
        public static string SerializarNavegacao(ControleSessaoNavegacao resultado)
        {
            var serializer = new JavaScriptSerializer();
            return serializer.Serialize(resultado);
        }

        public static ControleSessaoNavegacao DeSerializarNavegacao(string controleSessao)
        {
            var serializer = new JavaScriptSerializer();
            return serializer.Deserialize<ControleSessaoNavegacao>(controleSessao);
        }
    }
}
