/*
 * Serves the FAQ area as partial views, with each action opening a disposable `IServicoFaq` client
 * for one `ListarFaqs` or `ListarFaqsFiltros` call and passing its result straight to a view.
 */
using System;
using System.Web;
using System.Web.Mvc;

using Lansazo.AlphaBook;
using Lansazo.AlphaBook.Models;
using Resource.Services;
using Lansazo.AlphaBook.Dominio.DTO;
using Lansazo.AlphaBook.Servicos.Contratos;

namespace Lansazo.AlphaBook.Controllers
{
    public class FaqController : BaseController
    {
        [HttpGet]
        public ActionResult Index()
        {
            // The client lives only for this request; the view gets the returned DTO, not the
            // client.
            using (var clienteServico = new Client<IServicoFaq>())
            {
                // A null term with page 1 and size 5 asks for the first five FAQs without a search
                // filter.
                var faqDto = clienteServico.Proxy.ListarFaqs(null, 1, 5);
                return PartialView("Index", faqDto);
            }
        }

        /// <summary>
        /// Paged search whose results go to the shared `FaqLista` partial, so callers can swap in
        /// the list without reloading `Index`.
        /// </summary>
        [HttpGet]
        public ActionResult ListarFaq(string termo, int pagina = 1, int tamanhoPagina = 10)
        {
            using (var clienteServico = new Client<IServicoFaq>())
            {
                var faqDto = clienteServico.Proxy.ListarFaqs(termo, pagina, tamanhoPagina);
                return PartialView("FaqLista", faqDto);
            }
        }

        /// <summary>
        /// Pages by the last row already shown rather than by page number; the default 0 asks for
        /// results from the start.
        /// </summary>
        [HttpGet]
        public ActionResult ListarFaqFiltros(string termo, long ultimaLinha = 0)
        {
            using (var clienteServico = new Client<IServicoFaq>())
            {
                var faqDto = clienteServico.Proxy.ListarFaqsFiltros(termo, ultimaLinha);
                return PartialView("FaqLista", faqDto);
            }
        }


    }

}
