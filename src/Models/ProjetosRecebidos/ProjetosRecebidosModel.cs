/*
 * Holds the view data for the received-projects screen. Its constructor fills the state and
 * project-status lists from two remote services, while UsuarioAdministrador is left for the caller
 * to set.
 */
using System.Linq;
using System.Web.Mvc;
using System.Collections.Generic;
using Lansazo.AlphaBook.Dominio;
using Lansazo.AlphaBook.Dominio.Localizacao;
using Lansazo.AlphaBook.Servicos.Contratos;
using Resource.Services;

namespace Lansazo.AlphaBook.Models.ProjetosRecebidos
{
    public class ProjetosRecebidosModel
    {
        public bool UsuarioAdministrador { get; set; }

        public ProjetosRecebidosModel(long idDepartamentoUsuario)
        {
            using (var c = new Client<IServicoLocalizacao>())
            {
                ListaUf = c.Proxy.ListarUf().Select(t => new SelectListItem { Text = t.Nome, Value = t.Id });
            }
            using (var c = new Client<IServicoProjeto>())
            {
                // Passes null as the first argument along with the user's department; each status
                // Id becomes the option value as text.
                ListaStatusProjeto = c.Proxy.ListarStatusProjeto(null, idDepartamentoUsuario).Select(s => new SelectListItem { Text = s.Nome, Value = s.Id.ToString() });
            }
        }

        public IEnumerable<SelectListItem> ListaUf { get; set; }
        public IEnumerable<SelectListItem> ListaStatusProjeto { get; set; }
    }
}
