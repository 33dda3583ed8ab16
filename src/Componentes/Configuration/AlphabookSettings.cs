using System.Configuration;

namespace Lansazo.AlphaBook.Componentes.Configuration
{
    /// <summary>
    /// Configurações do portal lidas do web.config.
    /// </summary>
    public static class AlphabookSettings
    {
        public static class Url
        {
            /// <summary>
            /// Endereço do portal (appSetting UrlAlphaBook), que as telas usam para voltar ao início.
            /// </summary>
            public static string AlphaBook
            {
                get { return ConfigurationManager.AppSettings["UrlAlphaBook"]; }
            }
        }
    }
}
