/*
 * Fills a home-page view model from remote service proxies. Each proxy is opened in its own Client
 * scope and disposed right after its call. Carregar and CarregarProjeto load the projects first,
 * then child phases for projects flagged as having them, then project-status and state select
 * lists and a timeline. CarregarBusca reloads only the project list with search filters, plus its
 * child phases. Projetos must be set before the child-phase loop runs, so the project query comes
 * first in each method.
 */
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using Lansazo.AlphaBook.Dominio;
using Lansazo.AlphaBook.Dominio.DTO;
using Lansazo.AlphaBook.Dominio.DTO.Projeto;
using Lansazo.AlphaBook.Dominio.Localizacao;
using Lansazo.AlphaBook.Dominio.Mensagens;
using Lansazo.AlphaBook.Servicos.Contratos;
using Resource.Services;

namespace Lansazo.AlphaBook.Models.Home
{
    public class HomeModel
    {
        public string Nome { get; set; }
        public string Sobrenome { get; set; }
        public List<ProjetoDto> Projetos { get; set; }
        public IEnumerable<FaseProjetoDto> ProjetosFilhos { get; set; }
        public TimelineModel Timeline { get; set; }
        public IEnumerable<CompromissoDto> Compromissos { get; set; }
        public IEnumerable<SelectListItem> StatusProjetos { get; set; }
        public IEnumerable<SelectListItem> UFs { get; set; }
        public Clima Clima { get; set; }
        public long? ProjetoId { get; set; }
        public IEnumerable<LinkDto> Links { get; set; }
        public int? ContadorArquivosManuais { get; set; } = 0;

        public void Carregar(int usuarioId, string login, long? projetoId, string email, long? departamentoId, bool administrador)
        {
            // With a project id, the list holds exactly that one project. Without one, it holds
            // every project the user service lists for the user, with no name, state or status
            // filter and filter type 0.
            if (projetoId.HasValue)
            {
                using (var client = new Client<IServicoProjeto>())
                {
                    Projetos = new List<ProjetoDto> { client.Proxy.ObterProjeto(projetoId.Value, usuarioId) };
                }
            }
            else
            {
                using (var client = new Client<IServicoUsuario>())
                {
                    Projetos = client.Proxy.ListarProjetos(usuarioId, null, null, null, 0).ToList();
                }
            }


            using (var client = new Client<IServicoProjeto>())
            {
                // Child phases are fetched only for projects whose PossuiProjetosFilhos flag is
                // set, so the rest keep ProjetosFilhos as the DTO delivered it. One proxy serves
                // the whole loop.
                foreach (var projeto in Projetos)
                {
                    if (projeto.PossuiProjetosFilhos)
                        projeto.ProjetosFilhos = client.Proxy.ListarProjetosFilhos(projeto.Id);
                }
            }


            using (var client = new Client<IServicoUsuario>())
            {
                Links = client.Proxy.ListarLinks();
            }

            using (var client = new Client<IServicoProjeto>())
            {
                StatusProjetos = client.Proxy.ListarStatusProjeto(null, departamentoId).ToList()
                    .ToSelectList(x => x.Nome, x => x.Id);
            }

            using (var client = new Client<IServicoLocalizacao>())
            {
                // Here both selectors read Id, while CarregarProjeto passes Nome as the first one.
                UFs = client.Proxy.ListarUf().ToList().ToSelectList(x => x.Id, x => x.Id);
            }
            // departamentoId.Value throws InvalidOperationException when no department id is
            // passed, so callers must supply one. The last argument is true here and false in
            // CarregarProjeto.
            Timeline = TimelineModel.CriarModel(usuarioId, departamentoId.Value, administrador, true);
        }

        /// <summary>
        /// Requires both projetoId and departamentoId to have values, since each is read with
        /// .Value. Unlike Carregar, Links is not loaded here.
        /// </summary>
        public void CarregarProjeto(int usuarioId, long? projetoId, long? departamentoId, bool administrador)
        {
            using (var client = new Client<IServicoProjeto>())
            {
                Projetos = new List<ProjetoDto> { client.Proxy.ObterProjeto(projetoId.Value, usuarioId) };
                foreach (var projeto in Projetos)
                {
                    if (projeto.PossuiProjetosFilhos)
                        projeto.ProjetosFilhos = client.Proxy.ListarProjetosFilhos(projeto.Id);
                }
            }

            using (var client = new Client<IServicoProjeto>())
            {
                StatusProjetos = client.Proxy.ListarStatusProjeto(null, departamentoId).ToList()
                    .ToSelectList(x => x.Nome, x => x.Id);
            }

            using (var client = new Client<IServicoLocalizacao>())
            {
                UFs = client.Proxy.ListarUf().ToList().ToSelectList(x => x.Nome, x => x.Id);
            }
            Timeline = TimelineModel.CriarModel(usuarioId, departamentoId.Value, administrador, false);
        }

        /// <summary>
        /// Only replaces Projetos and their child phases, so the select lists, links and timeline
        /// keep whatever earlier loads set. The filters go straight to ListarProjetos, so a null
        /// filter is passed on as null.
        /// </summary>
        public void CarregarBusca(int usuarioId, string status, string uf, string nome, int tipoFiltro)
        {
            using (var client = new Client<IServicoUsuario>())
            {
                Projetos = client.Proxy.ListarProjetos(usuarioId, nome, uf, status, tipoFiltro).ToList();
            }

            using (var client = new Client<IServicoProjeto>())
            {
                foreach (var projeto in Projetos)
                {
                    if (projeto.PossuiProjetosFilhos)
                        projeto.ProjetosFilhos = client.Proxy.ListarProjetosFilhos(projeto.Id);
                }
            }
        }
    }
}
