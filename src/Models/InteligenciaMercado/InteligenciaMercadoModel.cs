/*
 * Holds the view data for the market-intelligence screen. Its constructor asks the location
 * service for the states, so each new instance makes a remote call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Mvc;
using Lansazo.AlphaBook.Dominio;
using Lansazo.AlphaBook.Dominio.Localizacao;
using Lansazo.AlphaBook.Servicos.Contratos;
using Resource.Services;

namespace Lansazo.AlphaBook.Models.InteligenciaMercado
{
    public class InteligenciaMercadoModel
    {
        public IEnumerable<SelectListItem> ListaUf { get; set; }
        public bool PodeAlterar { get; set; }
        public string UsuarioUltimaAtualizacao { get; set; }
        public DateTime? DataUltimaAtualizacao { get; set; }

        public InteligenciaMercadoModel()
        {
            using (var c = new Client<IServicoLocalizacao>())
            {
                // ListarUf runs before the client is disposed; Select then maps each state's Nome
                // to the option text and its Id to the value.
                ListaUf = c.Proxy.ListarUf().Select(t => new SelectListItem { Text = t.Nome, Value = t.Id });
            }
        }
    }
}
