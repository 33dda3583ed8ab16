using System.Configuration;

namespace Lansazo.AlphaBook.Componentes.Configuration
{
    /// <summary>
    /// Configurações do portal lidas do web.config.
    /// </summary>
    public static class PortalConfiguration
    {
        public static class WeatherSettings
        {
            /// <summary>
            /// Endereço do serviço de clima (appSetting WeatherUrl), que responde à consulta por cidade.
            /// </summary>
            public static string Url
            {
                get { return ConfigurationManager.AppSettings["WeatherUrl"]; }
            }

            /// <summary>
            /// Cidade do clima para o usuário sem cidade base (appSetting WeatherDefaultCity).
            /// </summary>
            public static string DefaultCity
            {
                get { return ConfigurationManager.AppSettings["WeatherDefaultCity"]; }
            }
        }
    }
}
