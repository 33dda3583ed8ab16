/*
 * Search model for authorisations that fills its own lookup data when it is constructed. It loads
 * the departments, then the sections and actions as select lists labelled by Nome and keyed by Id.
 * Each new instance therefore makes these service calls.
 */
using Lansazo.AlphaBook.Dominio;
using Lansazo.AlphaBook.Dominio.DTO.Admin.PerfilAcesso;
using Lansazo.AlphaBook.Servicos.Contratos;
using Resource.Services;
using System.Collections.Generic;
using System.Web;
using System.Web.Mvc;

namespace Lansazo.AlphaBook.Models.Admin.PerfilAcesso
{
    public class PesquisaAutorizacaoModel : BaseModelPesquisa
    {
        public Acao Acao { get; set; }
        public SelectList Acoes { get; set; }
        public Secao Secao { get; set; }
        public SelectList Secoes { get; set; }
        public long DepartamentoId { get; set; }
        public IEnumerable<Departamento> Departamentos { get; set; }
        public bool Administrador { get; set; }

        public PesquisaAutorizacaoModel() :
        base()
        {
            using (var client = new Client<IServicoDepartamento>())
            {
                Departamentos = client.Proxy.ListarDepartamentos("");
            }

            using (var client = new Client<IServicoAutorizacao>())
            {
                // Sections and actions share one authorisation client. ToSelectList takes the text
                // selector first and the value selector second.
                Secoes = client.Proxy.ListarSecoes().ToSelectList(text => text.Nome, value => value.Id);
                Acoes = client.Proxy.ListarAcoes().ToSelectList(text => text.Nome, value => value.Id);
            }
        }
    }
}
