using System.Web;
using System.Web.Mvc;

namespace Lansazo.AlphaBook.Controllers
{
    public enum TipoInterface
    {
        Tile,
        Tela,
        Contato
    }

    /// <summary>
    /// Shared names. NamespaceJsPortal works out to "lansazo.alphabook", and RotasController writes
    /// its globals under that root; MensagensController writes its own under NamespaceJs.
    /// </summary>
    public class Constantes
    {
        public const string NamespaceJs = "lansazo";

        public const string NamespaceJsPortal = NamespaceJs + ".alphabook";

        public const string NamespaceMensagens = "Lansazo.AlphaBook.Dominio.Mensagens";
    }
}
