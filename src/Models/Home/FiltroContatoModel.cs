/*
 * Holds the contact filter's chosen values (modal type, project scope, states, contact types,
 * search term, letter, page, city) along with the option lists a view renders. The constructor
 * fills the state, category and contact-type lists from the location and contact services. Every
 * new instance therefore makes three service calls before any property is set, and this includes
 * instances the MVC model binder creates.
 */
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using Lansazo.AlphaBook.Dominio;
using Lansazo.AlphaBook.Dominio.Localizacao;
using Lansazo.AlphaBook.Servicos.Contratos;
using Resource.Services;

namespace Lansazo.AlphaBook.Models.Home
{
    public class FiltroContatoModel
    {
        public string TipoModal { get; set; }
        public long? IdProjeto { get; set; }
        public bool ApenasContatosProjeto { get; set; }
        public bool? MeusProjetos { get; set; }
        public bool? ProjetosSeguidos { get; set; }
        public bool? TodosProjetos { get; set; }
        public string[] UfsSelecionados { get; set; }
        public string[] TiposContatosSelecionadas { get; set; }
        public string TermoBusca { get; set; }
        public string Letra { get; set; }
        public int Pagina { get; set; }
        public string TileProjeto { get; set; }

        public IEnumerable<Categoria> Categorias { get; set; }
        public IEnumerable<SelectListItem> TiposContato { get; set; }
        public IEnumerable<SelectListItem> UFs { get; set; }
        public string IdsContatos { get; set; }
        public bool PodeImprimir { get; set; }
        public bool HomeInicial { get; set; }
        public string Cidade { get; set; }

        public FiltroContatoModel()
        {
            // The state Id is already text, so it goes into Value unchanged, while the
            // contact-type Id below needs ToString. Select is deferred, so the SelectListItems are
            // rebuilt from the returned list each time it is enumerated.
            using (var clientLocalizacao = new Client<IServicoLocalizacao>())
            {
                UFs = clientLocalizacao.Proxy.ListarUf().Select(t => new SelectListItem { Text = t.Nome, Value=t.Id });
            }
            using (var clientContato = new Client<IServicoContato>())
            {
                Categorias = clientContato.Proxy.ListarCategoria();
                TiposContato = clientContato.Proxy.ListarTiposContato().Select(t => new SelectListItem { Text = t.Nome, Value = t.Id.ToString() });

            }
        }
    }
}
