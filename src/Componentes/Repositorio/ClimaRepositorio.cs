using System;
using System.Net;
using System.Text;
using Lansazo.AlphaBook.Componentes.Configuration;
using Lansazo.AlphaBook.Dominio;
using Newtonsoft.Json.Linq;

namespace Lansazo.AlphaBook.Componentes.Repositorio
{
    /// <summary>
    /// Clima atual de uma cidade, do serviço de clima HTTP (PortalConfiguration.WeatherSettings.Url):
    /// GET ?q=cidade&amp;units=metric|imperial&amp;lang=pt_br, que responde em JSON com name,
    /// weather[0].description e main (temp, temp_min, temp_max, humidity).
    /// </summary>
    public class ClimaRepositorio
    {
        /// <summary>
        /// A leitura da cidade, em graus Celsius (ou Fahrenheit); se o serviço não a tem (ou não
        /// responde), o clima só com a cidade.
        /// </summary>
        public Clima ObterClimaPorCidade(string cidade, bool fahrenheit)
        {
            var url = string.Format("{0}?q={1}&units={2}&lang=pt_br", PortalConfiguration.WeatherSettings.Url,
                                    Uri.EscapeDataString(cidade ?? ""), fahrenheit ? "imperial" : "metric");
            try
            {
                using (var cliente = new WebClient { Encoding = Encoding.UTF8 })
                {
                    var leitura = JObject.Parse(cliente.DownloadString(url));
                    var principal = leitura["main"];

                    return new Clima
                    {
                        Cidade = (string)leitura["name"],
                        Descricao = (string)leitura["weather"][0]["description"],
                        Temperatura = (decimal?)principal["temp"],
                        TemperaturaMinima = (decimal?)principal["temp_min"],
                        TemperaturaMaxima = (decimal?)principal["temp_max"],
                        Umidade = (int?)principal["humidity"]
                    };
                }
            }
            catch (WebException)
            {
                return new Clima { Cidade = cidade };
            }
        }
    }
}
