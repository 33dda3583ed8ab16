/*
 * Holds the report filters for one department and loads all of them in the constructor: states
 * from the location service, report statuses, products and stages from the project service, and
 * the user hierarchy from the user service. Creating one therefore makes several remote calls.
 */
using System.Collections.Generic;
using System.Linq;
using System.Web.Mvc;
using Lansazo.AlphaBook.Dominio;
using Lansazo.AlphaBook.Dominio.Localizacao;
using Lansazo.AlphaBook.Servicos.Contratos;
using Resource.Services;

namespace Lansazo.AlphaBook.Models.Relatorios
{
    public class RelatorioModel
    {
        public IEnumerable<SelectListItem> ListaUf { get; set; }
        public IEnumerable<StatusProjeto> ListaStatusProjeto { get; set; }
        public IEnumerable<HierarquiaUsuario> Usuarios { get; set; }
        public IEnumerable<SelectListItem> ListaProdutos { get; set; }
        public IEnumerable<Etapa> Etapas { get; set; }
        public long IdDepartamento { get; set; }
        public IEnumerable<SelectListItem> ListaEtapasSelectItems { get; set; }

        public RelatorioModel(long idDepartamento)
        {
            using (var c = new Client<IServicoLocalizacao>())
            {
                ListaUf = c.Proxy.ListarUf().Select(t => new SelectListItem { Text = t.Nome, Value = t.Id });
            }
            using (var c = new Client<IServicoProjeto>())
            {
                // The service already receives the department, yet Where still keeps only statuses
                // whose DepartamentoId equals it; the filter is deferred and runs when the list is
                // enumerated.
                ListaStatusProjeto =
                    c.Proxy.ListarStatusProjetoRelatorio(idDepartamento).Where(w => w.DepartamentoId == idDepartamento);
                ListaProdutos = c.Proxy.ListarProdutos().Select(t => new SelectListItem { Text = t.Nome, Value = t.Id.ToString() });
                Etapas = c.Proxy.ListarEtapas(idDepartamento);
                // Both the options and Etapas come from the same stage collection, so the dropdown
                // lists the same stages.
                ListaEtapasSelectItems = Etapas.Select(t => new SelectListItem { Text = t.Nome, Value = t.Id.ToString() });
            }
            using (var c = new Client<IServicoUsuario>())
            {
                Usuarios = c.Proxy.ListarHierarquiaUsuarios(idDepartamento);
            }
            IdDepartamento = idDepartamento;
        }
    }
}
