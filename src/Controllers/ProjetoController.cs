/*
 * Serves the project screens as partial views and JSON, acting as a thin layer between the browser
 * and remote service contracts. Each action opens a Client<T> around a service interface (mostly
 * IServicoProjeto) in a using block, calls its Proxy, and hands the result to a Razor partial or
 * wraps it in a JSON envelope. The logged-in user's Id, Departamento and Administrador come from
 * Sessao.Usuario and are added to most service calls. Save actions first turn the posted model
 * into a domain object with CriarDominio, then send it to the service. A
 * FaultException<DomainFaultContract> becomes an Erro JSON carrying the fault's message list, and
 * other exceptions become Comum.ErroInesperadoContateAdministrador. Many screens come in pairs:
 * one action renders an empty modal or container, and a Listar action fills it with one page of
 * items.
 */
using Lansazo.AlphaBook.Componentes.Configuration;
using Lansazo.AlphaBook.Dominio;
using Lansazo.AlphaBook.Dominio.DTO;
using Lansazo.AlphaBook.Dominio.DTO.Projeto;
using Lansazo.AlphaBook.Dominio.Localizacao;
using Lansazo.AlphaBook.Dominio.Mensagens;
using Lansazo.AlphaBook.Models.Admin;
using Lansazo.AlphaBook.Models.Home;
using Lansazo.AlphaBook.Servicos.Contratos;
using Resource.Services;
using Resource.Services.FaultContracts;
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.Web.Mvc;
using Lansazo.AlphaBook.Models.LinhaTempo;
using Resource.Core;
using System.Collections;
using Resource.Web.Controllers;

namespace Lansazo.AlphaBook.Controllers
{
    /// <summary>
    /// Every action reads Sessao.Usuario.Id.Value without checking it, so a session user with no Id
    /// makes the Nullable access throw InvalidOperationException before any service is called.
    /// </summary>
    public class ProjetoController : BaseController
    {
        /// <summary>
        /// Loads the home model for one project, or with idProjeto null for whatever
        /// CarregarProjeto picks, passing the user's department and admin flag so the load can
        /// depend on them. Name and surname are copied from the session afterwards, so the load
        /// cannot overwrite them.
        /// </summary>
        public ActionResult Index(long? idProjeto)
        {
            var homeModel = new HomeModel();
            homeModel.CarregarProjeto(Sessao.Usuario.Id.Value, idProjeto, Sessao.Usuario.Departamento, Sessao.Usuario.Administrador);
            homeModel.Nome = Sessao.Usuario.Nome;
            homeModel.Sobrenome = Sessao.Usuario.Sobrenome;
            return PartialView(homeModel);
        }

        /// <summary>
        /// Renders the project data container with only Id filled, and this action fetches no
        /// project data from any service.
        /// </summary>
        [HttpGet]
        public ActionResult DadosProjeto(long id)
        {
            return PartialView("~/Views/DadosProjeto/index.cshtml", new DadosProjetoDTO() { Id = id });
        }

        [HttpGet]
        public ActionResult ObterDadosProjeto(long id)
        {
            using (var client = new Client<IServicoProjeto>())
            {
                // The user id goes to the service with the project id, so the result returned can
                // differ per viewer.
                var projeto = client.Proxy.ObterDadosProjeto(id, Sessao.Usuario.Id.Value);

                // DepartamentoId is overwritten with the viewer's department, not the project's,
                // so the view sees whatever department the current user belongs to.
                projeto.DepartamentoId = Sessao.Usuario.Departamento;
                return PartialView("~/Views/DadosProjeto/DadosProjeto.cshtml", projeto);
            }
        }

        [HttpGet]
        public ActionResult IncluirProjeto()
        {
            var dto = new DadosProjetoDTO();

            // The states list uses the UF Id as both the option value and the visible text.
            using (var locClient = new Client<IServicoLocalizacao>())
                dto.UFs = locClient.Proxy.ListarUf().ToList().ToSelectList(x => x.Id, x => x.Id);


            using (var projetoClient = new Client<IServicoProjeto>())
            {
                // A new project has no id yet, so the status list is asked for by department with
                // a null project id. EditarDadosProjeto does the reverse and passes the project id
                // with a null department.
                dto.StatusProjeto = projetoClient.Proxy.ListarStatusProjeto(null, Sessao.Usuario.Departamento);
                dto.Produtos = projetoClient.Proxy.ListarProdutos();
                return PartialView("~/Views/DadosProjeto/Modal/IncluirDadosProjeto.cshtml", dto);
            }
        }

        [HttpGet]
        public ActionResult EditarDadosProjeto(long id)
        {
            // All three calls share one client, and the project is fetched first because the
            // status list, department and product list are then attached to that same DTO.
            using (var client = new Client<IServicoProjeto>())
            {
                var projeto = client.Proxy.ObterDadosProjeto(id, Sessao.Usuario.Id.Value);
                projeto.StatusProjeto = client.Proxy.ListarStatusProjeto(id, null);
                projeto.DepartamentoId = Sessao.Usuario.Departamento;
                projeto.Produtos = client.Proxy.ListarProdutos();

                return PartialView("~/Views/DadosProjeto/Modal/EditarDadosProjeto.cshtml", projeto);
            }
        }

        /// <summary>
        /// Has no verb attribute, so it answers GET and POST alike. The service returns the
        /// spreadsheet stream and FileStreamResult sends it as xlsx, and codigoProjeto only names
        /// the download: "ABC" gives "DadosProjeto-ABC.xlsx". Only domain faults are caught, and
        /// any other exception leaves the action unhandled.
        /// </summary>
        public ActionResult ObterRelatorioDadosProjeto(long idProjeto, string codigoProjeto)
        {
            try
            {
                using (var client = new Client<IServicoProjeto>())
                {
                    // The service takes a DadosProjeto, but only its Id is filled here.
                    var projeto = new DadosProjeto
                    {
                        Id = idProjeto
                    };

                    return new FileStreamResult(client.Proxy.ObterRelatorioDadosProjeto(projeto, Sessao.Usuario.Departamento, Sessao.Usuario.Id.Value),
                        "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet")
                    {
                        FileDownloadName = string.Format("DadosProjeto-{0}.xlsx", codigoProjeto)
                    };
                }
            }
            catch (FaultException<DomainFaultContract> exception)
            {
                // AllowGet is required because the report is usually requested by GET, and MVC
                // refuses to return JSON to a GET without it.
                return Json(new Erro<bool, IEnumerable<string>>(false, exception.Detail.Messages), JsonRequestBehavior.AllowGet);
            }
        }

        [HttpGet]
        public ActionResult ObterDadosTerreno(long idProjeto)
        {
            using (var client = new Client<IServicoProjeto>())
            {
                // The terrain data is read with the user's id and department, and
                // DadosTerrenoModel.CriarModel turns the domain result into the form model the
                // view binds to.
                var dadosProjeto = client.Proxy.ObterDadosTerreno(idProjeto, Sessao.Usuario.Id.Value, Sessao.Usuario.Departamento);
                var model = DadosTerrenoModel.CriarModel(dadosProjeto);
                return PartialView("~/Views/DadosProjeto/DadosTerreno.cshtml", model);
            }
        }

        [HttpPost]
        public JsonResult SalvarDadosTerreno(DadosTerrenoModel model)
        {
            // The conversion runs before the try, so an exception thrown by CriarDominio escapes
            // the action instead of becoming an Erro response.
            var dadosTerreno = model.CriarDominio();

            try
            {
                using (var client = new Client<IServicoProjeto>())
                {
                    // The project id travels separately from the domain object, because the
                    // service is given both.
                    client.Proxy.SalvarDadosTerreno(dadosTerreno, model.IdProjeto);
                }
                return Json(new Sucesso<bool>(true));
            }
            catch (FaultException<DomainFaultContract> exception)
            {
                return Json(new Erro<bool, IEnumerable<string>>(false, exception.Detail.Messages));
            }
        }

        [HttpGet]
        public ActionResult SelecionarUsuariosResponsaveis()
        {
            // Renders the empty selection modal. Its rows are produced by
            // ListarUsuariosResponsaveis.
            return PartialView("~/Views/DadosProjeto/Modal/SelecionarNovoResponsavel.cshtml");
        }

        [HttpGet]
        public ActionResult ListarUsuariosResponsaveis(int? numeroLinha = null, string termo = "")
        {
            using (var client = new Client<IServicoProjeto>())
            {
                // A missing numeroLinha is sent as 0 and termo defaults to an empty string, and
                // the candidates are limited by the viewer's department.
                var usuarios = client.Proxy.ListarUsuariosResponsaveis(Sessao.Usuario.Departamento, numeroLinha ?? 0, termo);
                return PartialView("~/Views/DadosProjeto/Modal/ListaNovosResponsaveis.cshtml", usuarios);
            }
        }

        [HttpPost]
        public JsonResult SalvarDadosProjeto(DadosProjetoDTO model)
        {
            // The project domain object is built before the try, so mapping failures are not
            // turned into the JSON error.
            var dadosProjeto = model.CriarDominio();

            try
            {
                // The terrain stays null unless a city was chosen, and the service receives that
                // null as "no location data".
                DadosTerreno dadosTerreno = null;

                if (model.CidadeId.HasValue)
                {
                    // The primary city is paired with the state from EstadoId. Example: CidadeId
                    // 10 with EstadoId "SP" gives Cidade{Id=10, UF{Id="SP"}}.
                    dadosTerreno = new DadosTerreno()
                        {
                            Cidade = new Cidade { Id = model.CidadeId.Value, UF = new UF { Id = model.EstadoId } }
                        };

                    // The secondary city is checked only inside the primary-city branch, so a
                    // CidadeSecundariaId sent without CidadeId is dropped.
                    if (model.CidadeSecundariaId.HasValue)
                    {
                        dadosTerreno.CidadeSecundaria = new Cidade { Id = model.CidadeSecundariaId.Value, UF = new UF { Id = model.EstadoSecundarioId } };
                    }
                }

                using (var client = new Client<IServicoProjeto>())
                {
                    client.Proxy.SalvarDadosProjeto(dadosProjeto, Sessao.Usuario.Id.Value, dadosTerreno);
                }
                return Json(new Sucesso<bool>(true));
            }
            catch (FaultException<DomainFaultContract> exception)
            {
                return Json(new Erro<bool, IEnumerable<string>>(false, exception.Detail.Messages));
            }
        }

        [HttpGet]
        public ActionResult ListarSeguidores(long projetoId)
        {
            using (var client = new Client<IServicoProjeto>())
            {
                // The follower list goes straight from the service to the view without any change.
                return PartialView("~/Views/Home/Seguidores.cshtml", client.Proxy.ListarSeguidores(projetoId));
            }
        }

        /// <summary>
        /// The requested counter type and the user's id and department are passed to the service.
        /// The project id is then written onto the result so the JSON says which project the count
        /// belongs to. Unlike most actions, this one also has a bare catch, which answers any other
        /// failure with a one-item List&lt;string&gt; holding the generic message.
        /// </summary>
        [HttpPost]
        public ActionResult ObterContador(long projetoId, TipoContador contador)
        {
            try
            {
                using (var client = new Client<IServicoProjeto>())
                {
                    var contadorDto = client.Proxy.ObterContador(projetoId, contador, Sessao.Usuario.Id.Value, Sessao.Usuario.Departamento);
                    contadorDto.ProjetoId = projetoId;

                    // AllowGet has no effect under HttpPost, but it keeps the same result usable
                    // if the verb changes.
                    return Json(contadorDto, JsonRequestBehavior.AllowGet);
                }
            }
            catch (FaultException<DomainFaultContract> exception)
            {
                return Json(new Erro<bool, IEnumerable<string>>(false, exception.Detail.Messages));
            }
            catch
            {
                return Json(new Erro<bool, List<string>>(false, new List<string> { Comum.ErroInesperadoContateAdministrador }));
            }
        }

        [HttpGet]
        public ActionResult ObterCarrosselHome(string statusId, string ufId, string nome, int tipoFiltro)
        {
            // Searches projects by status, state, name and filter type for the current user.
            var model = new HomeModel();
            model.CarregarBusca(Sessao.Usuario.Id.Value, statusId, ufId, nome, tipoFiltro);

            // When the search finds nothing, returning null makes MVC send an empty response, so
            // the carousel view is rendered only when there is at least one project.
            if (model.Projetos.Count > 0)
                return PartialView("~/Views/Home/CarrosselProjetos.cshtml", model);

            return null;
        }


        [HttpGet]
        public ActionResult VisualizarHistoricoNomeProjeto()
        {
            // Empty modal shell, and ListarHistoricoNomeProjeto supplies its rows.
            return PartialView("~/Views/DadosProjeto/Modal/HistoricoNomeProjeto.cshtml");
        }

        [HttpGet]
        public ActionResult ObterCabecalhoProjeto(long projetoId)
        {
            // Id 0 yields an empty response without contacting the service.
            if (projetoId == 0) return null;

            using (var client = new Client<IServicoProjeto>())
            {
                var projeto = client.Proxy.ObterDadosProjeto(projetoId, Sessao.Usuario.Id.Value);
                return PartialView("~/Views/Shared/CabecalhoProjeto.cshtml", projeto);
            }
        }


        /// <summary>
        /// Ordering, type and page number are passed through unchanged to the service, which
        /// returns one page of name history rendered as items inside the modal.
        /// </summary>
        [HttpGet]
        public ActionResult ListarHistoricoNomeProjeto(long projetoId, int ordenacao, int tipo, int pagina)
        {
            using (var client = new Client<IServicoProjeto>())
            {
                var historico = client.Proxy.ObterHistoricoNome(projetoId, ordenacao, tipo, pagina);
                return PartialView("~/Views/DadosProjeto/Modal/HistoricoNomeProjetoItems.cshtml", historico);
            }
        }

        /// <summary>
        /// Empty modal shell for the owner history, filled by ListarHistoricoReponsavelProjeto.
        /// </summary>
        [HttpGet]
        public ActionResult VisualizarHistoricoResponsavelProjeto()
        {
            return PartialView("~/Views/DadosProjeto/Modal/HistoricoResponsavelProjeto.cshtml");
        }

        /// <summary>
        /// Same paging parameters as the name history, but the page comes from
        /// ObterHistoricoResponsavel.
        /// </summary>
        [HttpGet]
        public ActionResult ListarHistoricoReponsavelProjeto(long projetoId, int ordenacao, int tipo, int pagina)
        {
            using (var client = new Client<IServicoProjeto>())
            {
                var historico = client.Proxy.ObterHistoricoResponsavel(projetoId, ordenacao, tipo, pagina);
                return PartialView("~/Views/DadosProjeto/Modal/HistoricoResponsavelProjetoItens.cshtml", historico);
            }
        }

        /// <summary>
        /// Empty modal shell for the status history, filled by ListarHistoricoStatusProjeto.
        /// </summary>
        [HttpGet]
        public ActionResult VisualizarHistoricoStatusProjeto()
        {
            return PartialView("~/Views/DadosProjeto/Modal/HistoricoStatusProjeto.cshtml");
        }

        /// <summary>
        /// Pages through the status history with the caller's ordering, type and page number.
        /// </summary>
        [HttpGet]
        public ActionResult ListarHistoricoStatusProjeto(long projetoId, int ordenacao, int tipo, int pagina)
        {
            using (var client = new Client<IServicoProjeto>())
            {
                var historico = client.Proxy.ObterHistoricoStatus(projetoId, ordenacao, tipo, pagina);
                return PartialView("~/Views/DadosProjeto/Modal/HistoricoStatusProjetoItens.cshtml", historico);
            }
        }

        [HttpGet]
        public ActionResult FasesProjeto(long idProjeto)
        {
            using (var client = new Client<IServicoProjeto>())
            {
                // Both the project owner's id and the logged-in user's id go into the DTO so the
                // view can compare them.
                var fase = new FaseDto
                {
                    IdResponsavel = client.Proxy.ObterIdResponsavelProjeto(idProjeto),
                    IdUsuarioLogado = Sessao.Usuario.Id.Value
                };
                return PartialView("~/Views/DadosProjeto/Fases.cshtml", fase);
            }
        }

        [HttpGet]
        public ActionResult ListarFasesProjeto(long projetoId, int ordenacao, int tipo, int pagina)
        {
            using (var client = new Client<IServicoProjeto>())
            {
                // One page of phases, ordered and filtered by the caller's parameters.
                var fases = client.Proxy.ListarFasesProjeto(projetoId, ordenacao, tipo, pagina);
                return PartialView("~/Views/DadosProjeto/FasesItens.cshtml", fases);
            }
        }

        [HttpGet]
        public ActionResult AdicionarFaseProjeto()
        {
            // The new-phase modal is prefilled with the current user from the session, with no
            // service call.
            var model = new UsuarioModel
            {
                Usuario = new UsuarioDto
                {
                    Id = Sessao.Usuario.Id.Value,
                    Nome = Sessao.Usuario.Nome,
                    Sobrenome = Sessao.Usuario.Sobrenome,
                }
            };
            return PartialView("~/Views/DadosProjeto/Modal/AdicionarFase.cshtml", model);
        }

        [HttpGet]
        public ActionResult AdicionarCentroCusto(long? id = null)
        {
            CentroCustoModel model;

            // With an id, the existing cost centre is loaded for editing. Without one,
            // CriarModel(null) builds a blank model for a new entry.
            if (id.HasValue)
            {
                using (var client = new Client<IServicoProjeto>())
                {
                    model = CentroCustoModel.CriarModel(client.Proxy.ObterCentroCusto(id.Value));
                }
            }
            else
            {
                model = CentroCustoModel.CriarModel(null);
            }

            return PartialView("~/Views/DadosProjeto/Modal/AdicionarCentroCusto.cshtml", model);
        }

        [HttpGet]
        public ActionResult ListarCentroCusto(long projetoId, int ordenacao, int tipo, int pagina)
        {
            using (var client = new Client<IServicoProjeto>())
            {
                // Only projetoId reaches the service, so the view receives the complete list the
                // service returns.
                var centrosCusto = client.Proxy.ListarCentrosCusto(projetoId);
                return PartialView("~/Views/DadosProjeto/CentroCustoItens.cshtml", centrosCusto);
            }
        }

        [HttpPost]
        public JsonResult SalvarCentroCusto(CentroCustoModel model, long projetoId)
        {
            // The domain object is built outside the try, so conversion errors escape the handler.
            var centroCusto = model.CriarDominio();

            try
            {
                using (var client = new Client<IServicoProjeto>())
                {
                    // The user's id is sent with the cost centre and the project it is attached
                    // to.
                    client.Proxy.SalvarCentroCusto(centroCusto, Sessao.Usuario.Id.Value, projetoId);
                }
                return Json(new Sucesso<bool>(true));
            }
            catch (FaultException<DomainFaultContract> exception)
            {
                return Json(new Erro<bool, IEnumerable<string>>(false, exception.Detail.Messages));
            }
            catch (Exception)
            {
                // Unexpected errors use SucessoMensagem with false and a single string, while
                // domain faults use Erro with the fault's message list, so the client has to
                // handle both shapes.
                return Json(new SucessoMensagem<bool, string>(false, Comum.ErroInesperadoContateAdministrador));
            }
        }

        [HttpPost]
        public JsonResult SalvarFaseProjeto(FaseProjetoDto model)
        {
            var dadosProjeto = model.CriarDominio();

            try
            {
                using (var client = new Client<IServicoProjeto>())
                {
                    // The phase is saved with the user's department and id alongside the domain
                    // object.
                    client.Proxy.SalvarFaseProjeto(dadosProjeto, Sessao.Usuario.Departamento, Sessao.Usuario.Id.Value);
                }
                return Json(new Sucesso<bool>(true));
            }
            catch (FaultException<DomainFaultContract> exception)
            {
                return Json(new Erro<bool, IEnumerable<string>>(false, exception.Detail.Messages));
            }
            catch (Exception)
            {
                return Json(new SucessoMensagem<bool, string>(false, Comum.ErroInesperadoContateAdministrador));
            }
        }

        [HttpGet]
        public ActionResult PassagemProjeto(long idProjeto)
        {
            PassagemModel model;
            using (var client = new Client<IServicoProjeto>())
            {
                // The handover notes and the project owner's id are read on one client before the
                // user service is consulted.
                model = new PassagemModel
                {
                    Consideracoes = client.Proxy.ListarDadosPassagem(idProjeto),
                    IdUsuarioAtual = Sessao.Usuario.Id.Value,
                    IdDonoProjeto = client.Proxy.ObterIdResponsavelProjeto(idProjeto)
                };
            }

            // The superior check needs the owner's id, so it runs only when the project has an
            // owner. Otherwise UsuarioEhSuperior keeps its default value.
            if (model.IdDonoProjeto.HasValue)
            {
                using (var client = new Client<IServicoUsuario>())
                {
                    // Asks the user service whether the owner and the current user are in a
                    // superior relationship, with arguments in that order: owner id, then current
                    // user id.
                    model.UsuarioEhSuperior = client.Proxy.UsuarioEhSuperior(model.IdDonoProjeto.Value, model.IdUsuarioAtual);
                }
            }

            return PartialView("~/Views/DadosProjeto/Passagens.cshtml", model);
        }

        [HttpGet]
        public ActionResult ListarPassagemProjeto(long projetoId, int pagina, int tamanhoPagina)
        {
            using (var client = new Client<IServicoProjeto>())
            {
                // Page number and page size both come from the caller.
                var itens = client.Proxy.ListarPassagemProjeto(projetoId, pagina, tamanhoPagina);
                return PartialView("~/Views/DadosProjeto/PassagemItens.cshtml", itens);
            }
        }

        [HttpGet]
        public ActionResult EfetuarPassagem()
        {
            // The handover modal model is constructed with the current user's id.
            return PartialView("~/Views/DadosProjeto/Modal/EfetuarPassagem.cshtml", new EfetuarPassagemModel(Sessao.Usuario.Id.Value));
        }

        [HttpPost]
        public JsonResult SalvarPassagemProjeto(EfetuarPassagemModel model)
        {
            // CriarDominio runs before the try, so mapping errors are not caught here.
            var passagem = model.CriarDominio();

            try
            {
                using (var client = new Client<IServicoProjeto>())
                {
                    client.Proxy.SalvarPassagem(passagem, Sessao.Usuario.Id.Value);
                }
                // Success answers with an anonymous object holding the application URL from
                // AlphabookSettings instead of the Sucesso envelope used by the other saves.
                return Json(new { success = true, alphaBook = AlphabookSettings.Url.AlphaBook });
            }
            catch (FaultException<DomainFaultContract> exception)
            {
                return Json(new Erro<bool, IEnumerable<string>>(false, exception.Detail.Messages));
            }
            catch (Exception)
            {
                return Json(new SucessoMensagem<bool, string>(false, Comum.ErroInesperadoContateAdministrador));
            }
        }

        [HttpGet]
        public ActionResult ContatosProjeto(long idProjeto)
        {
            using (var client = new Client<IServicoProjeto>())
            {
                // The view's model is only the permission flag for this user on this project. The
                // contact rows come from ListarContatos.
                var permitidoAlterar = client.Proxy.ObterPermissaoAlteracao(idProjeto, Sessao.Usuario.Id.Value);
                return PartialView("~/Views/DadosProjeto/ContatosPrincipais.cshtml", permitidoAlterar);
            }
        }

        [HttpGet]
        public ActionResult ListarContatos(long projetoId, int pagina)
        {
            using (var client = new Client<IServicoContato>())
            {
                // Apart from the user id, page and project id, every argument is a fixed value;
                // what each position means is defined by IServicoContato.ListarContatos.
                var contatos = client.Proxy.ListarContatos(Sessao.Usuario.Id.Value, pagina, null, null, null, null, null, null, null,
                                                projetoId, null, true, null, 16, false);
                return PartialView("~/Views/DadosProjeto/ContatosPrincipaisItens.cshtml", contatos);
            }
        }

        [HttpPost]
        public JsonResult SalvarContatoMaster(long idContato, long projetoId)
        {
            try
            {
                using (var client = new Client<IServicoProjeto>())
                {
                    // Marks the given contact as the project's main contact through the project
                    // service.
                    client.Proxy.SalvarContatoPrincipal(idContato, projetoId);
                }
                return Json(new Sucesso<bool>(true));
            }
            catch (FaultException<DomainFaultContract> exception)
            {
                return Json(new Erro<bool, IEnumerable<string>>(false, exception.Detail.Messages));
            }
            catch (Exception)
            {
                return Json(new SucessoMensagem<bool, string>(false, Comum.ErroInesperadoContateAdministrador));
            }
        }

        [HttpPost]
        public JsonResult AssociarContato(long idContato, long projetoId)
        {
            try
            {
                using (var client = new Client<IServicoContato>())
                {
                    // The contact service associates a contact with a list of projects, so the
                    // single project id is wrapped in a one-item list.
                    client.Proxy.AssociarProjetos(idContato, new List<long> { projetoId });
                }
                return Json(new Sucesso<bool>(true));
            }
            catch (FaultException<DomainFaultContract> exception)
            {
                return Json(new Erro<bool, IEnumerable<string>>(false, exception.Detail.Messages));
            }
            catch (Exception)
            {
                return Json(new SucessoMensagem<bool, string>(false, Comum.ErroInesperadoContateAdministrador));
            }
        }

        [HttpPost]
        public JsonResult DissociarContato(long idContato, long projetoId)
        {
            try
            {
                using (var client = new Client<IServicoContato>())
                {
                    // Same one-item list as the association, with an extra fixed false argument to
                    // DissociarProjetos.
                    client.Proxy.DissociarProjetos(idContato, new List<long> { projetoId }, false);
                }
                return Json(new Sucesso<bool>(true));
            }
            catch (FaultException<DomainFaultContract> exception)
            {
                return Json(new Erro<bool, IEnumerable<string>>(false, exception.Detail.Messages));
            }
            catch (Exception)
            {
                return Json(new SucessoMensagem<bool, string>(false, Comum.ErroInesperadoContateAdministrador));
            }
        }

        [HttpGet]
        public ActionResult InformacoesContrato(long idProjeto)
        {
            using (var client = new Client<IServicoProjeto>())
            {
                // Contract data is fetched and mapped first, with idProjeto passed so the model
                // carries it. Advances and the edit permission are then added to that model using
                // the same client.
                var model = InformacoesContratoModel.PreencherModel(client.Proxy.ObterInformacoesContrato(idProjeto), idProjeto);
                model.Adiantamentos = client.Proxy.ListarAdiantamentosContrato(idProjeto);
                model.PermitidoAlteracao = client.Proxy.ObterPermissaoAlteracao(idProjeto, Sessao.Usuario.Id.Value);

                return PartialView("~/Views/DadosProjeto/InformacoesContrato.cshtml", model);
            }
        }

        [HttpPost]
        public JsonResult SalvarInformacoesContrato(InformacoesContratoModel model)
        {
            // Built before the try, so conversion failures are not reported as JSON.
            var informacoesContrato = model.CriarDominio();

            try
            {
                long idContrato;
                using (var client = new Client<IServicoProjeto>())
                {
                    // The service returns the contract's id, and it is sent back inside
                    // Sucesso<bool, long> for the client to use.
                    idContrato = client.Proxy.SalvarInformacoesContrato(informacoesContrato, model.IdProjeto);
                }
                return Json(new Sucesso<bool, long>(true, idContrato));
            }
            catch (FaultException<DomainFaultContract> exception)
            {
                return Json(new Erro<bool, IEnumerable<string>>(false, exception.Detail.Messages));
            }
            catch (Exception)
            {
                return Json(new SucessoMensagem<bool, string>(false, Comum.ErroInesperadoContateAdministrador));
            }
        }

        [HttpGet]
        public ActionResult AtaReuniao(long idProjeto)
        {
            // The view receives only the project id as its model.
            return PartialView("~/Views/DadosProjeto/AtaReuniao.cshtml", idProjeto);
        }

        [HttpGet]
        public ActionResult EditarAtaReuniao(long projetoId, long? id = null)
        {
            // The user id, department and admin flag go into CriarModel. A null id opens a blank
            // meeting minute, and a value loads an existing one.
            var model = AtaReuniaoModel.CriarModel(projetoId, Sessao.Usuario.Id.Value, Sessao.Usuario.Departamento, Sessao.Usuario.Administrador, id);
            return PartialView("~/Views/DadosProjeto/EditarAtaReuniao.cshtml", model);
        }

        /// <summary>
        /// pagina defaults to 1. This CriarModel overload takes a page number in place of the admin
        /// flag and minute id.
        /// </summary>
        [HttpGet]
        public ActionResult ListarAtasReunioes(long projetoId, int pagina = 1)
        {
            var model = AtaReuniaoModel.CriarModel(projetoId, Sessao.Usuario.Id.Value, Sessao.Usuario.Departamento, pagina);
            return PartialView("~/Views/DadosProjeto/ListarAtasReunioes.cshtml", model);
        }

        [HttpPost]
        public JsonResult SalvarAtaReuniao(AtaReuniaoModel model)
        {
            try
            {
                // Unlike most saves here, CriarDominio runs inside the try and receives the user's
                // id and department, so its failures return the generic error JSON.
                var ataReuniao = model.CriarDominio(Sessao.Usuario.Id.Value, Sessao.Usuario.Departamento);
                using (var client = new Client<IServicoProjeto>())
                {
                    client.Proxy.SalvarAtaReuniao(ataReuniao, model.ProjetoId);
                }
                return Json(new Sucesso<bool>(true));
            }
            catch (FaultException<DomainFaultContract> exception)
            {
                return Json(new Erro<bool, IEnumerable<string>>(false, exception.Detail.Messages));
            }
            catch (Exception)
            {
                return Json(new SucessoMensagem<bool, string>(false, Comum.ErroInesperadoContateAdministrador));
            }
        }

        [HttpGet]
        public ActionResult InteligenciaMercado(long idProjeto)
        {
            using (var client = new Client<IServicoInteligenciaMercado>())
            {
                // The market data for the project's city is passed straight to the view.
                var model = client.Proxy.ObterDadosCidadePorProjeto(idProjeto);
                return PartialView("~/Views/DadosProjeto/InteligenciaMercado.cshtml", model);
            }
        }

        [HttpGet]
        public ActionResult CobrarDocumentacao(long idProjeto)
        {
            using (var client = new Client<IServicoProjeto>())
            {
                // Loads what the documentation request modal needs for the project. The request
                // itself is sent by EnviarCobrancaDocumentacao.
                var model = client.Proxy.ObterInformacoesCobrancaDocumentacao(idProjeto);
                return PartialView("~/Views/DadosProjeto/Modal/CobrarDocumentacao.cshtml", model);
            }
        }

        [HttpGet]
        public ActionResult DadosFinanceiros(long idProjeto)
        {
            using (var client = new Client<IServicoProjeto>())
            {
                // If the project has no financial data, the service returns null and a fresh DTO
                // carrying only the project id is used, so the form still opens.
                var modelProxy = client.Proxy.ObterDadosFinanceiros(idProjeto);
                var model = modelProxy ?? new DadosFinanceirosDto { IdProjeto = idProjeto };
                model.PermitidoAlteracao = client.Proxy.ObterPermissaoAlteracao(idProjeto, Sessao.Usuario.Id.Value);
                // Only department 1 may edit fields, and department 2 gets hidden columns, set a
                // few lines below.
                model.PermiteEdicaoCampos = Sessao.Usuario.Departamento == 1;

                // The full list of uses is kept in a variable because it feeds both the default
                // rows and ViewBag.Usos.
                var usos = client.Proxy.ListarUsos();

                // Every default use (Padrao) missing from the model is appended as an empty row,
                // and uses already present are not duplicated.
                foreach (var uso in usos.Where(u => u.Padrao))
                {
                    if (!model.Usos.Any(u => u.Uso.Id == uso.Id))
                        model.Usos.Add(new DadosFinanceirosUso() { Uso = uso });
                }

                // Sorts default uses first (true before false under descending order), then by id.
                // Example: rows with uses 5, 1, 3 where 1 and 3 are default end up as 1, 3, 5.
                model.Usos = model.Usos.OrderByDescending(d => d.Uso.Padrao).ThenBy(d => d.Uso.Id).ToList();

                ViewBag.Usos = usos;
                ViewBag.OcultarColunas = Sessao.Usuario.Departamento == 2;
                
                return PartialView("~/Views/DadosProjeto/DadosFinanceiros.cshtml", model);
            }
        }

        [HttpGet]
        public ActionResult DadosFinanceirosUso(int indice, string usosDesconsiderar)
        {
            using (var client = new Client<IServicoProjeto>())
            {
                // usosDesconsiderar is a comma-separated id list, e.g. "1,3" excludes uses 1 and
                // 3, and each part goes through Convert.ToInt32. Where is lazy, so the split and
                // conversion run again for each use, once during Any and again when CriarModel
                // enumerates the list.
                var usos = client.Proxy.ListarUsos().Where(u => !u.Id.In(usosDesconsiderar.Split(',').ConvertAll(Convert.ToInt32)));

                // If every use is already on screen, an empty response is returned instead of a
                // new row.
                if (!usos.Any())
                    return null;

                var permiteEdicaoCampos = Sessao.Usuario.Departamento == 1;

                // indice is the position of the new row, passed through so the partial can render
                // it at that index.
                var model = DadosFinanceirosUsoModel.CriarModel(indice, permiteEdicaoCampos, usos);

                return PartialView("~/Views/DadosProjeto/DadosFinanceirosUso.cshtml", model);
            }
        }

        [HttpGet]
        public ActionResult CentroCusto(long idProjeto)
        {
            // Renders the cost centre container with no model. Its rows come from
            // ListarCentroCusto.
            return PartialView("~/Views/DadosProjeto/CentroCusto.cshtml");
        }

        [HttpPost]
        public JsonResult SalvarDadosFinanceiros(DadosFinanceirosDto model)
        {
            var dadosFinanceiros = model.CriarDominio();

            try
            {
                using (var client = new Client<IServicoProjeto>())
                {
                    // The saved record's id is returned so the client can keep working with it.
                    var idSalvo = client.Proxy.SalvarDadosFinanceiros(dadosFinanceiros);
                    return Json(new Sucesso<bool, long>(true, idSalvo));
                }
            }
            catch (FaultException<DomainFaultContract> exception)
            {
                return Json(new Erro<bool, IEnumerable<string>>(false, exception.Detail.Messages));
            }
            catch (Exception)
            {
                return Json(new SucessoMensagem<bool, string>(false, Comum.ErroInesperadoContateAdministrador));
            }
        }

        [HttpGet]
        public ActionResult LinhaTempo(long projetoId)
        {
            // The timeline model is built from the whole session user. Department 1 then starts on
            // handover stage 1 and everyone else on stage 2.
            var model = LinhaTempoModel.CriarModel(projetoId, Sessao.Usuario);
            model.PassagemEtapaId = Sessao.Usuario.Departamento == 1 ? 1 : 2;
            return PartialView("~/Views/LinhaTempo/Index.cshtml", model);
        }


        [HttpGet]
        public ActionResult EtapasLinhaTempoPadrao(long projetoId, long? passagemEtapaId = null)
        {
            // Default timeline ordering. passagemEtapaId comes from the query and may be null, and
            // it is copied onto the model after creation.
            var model = LinhaTempoModel.CriarModelPadrao(projetoId, Sessao.Usuario);
            model.PassagemEtapaId = passagemEtapaId;
            return PartialView("~/Views/LinhaTempo/EtapasLinhaTempo.cshtml", model);
        }

        [HttpGet]
        public ActionResult EtapasLinhaTempoCronologica(long projetoId)
        {
            // Chronological ordering, with no stage id set on the model.
            var model = LinhaTempoModel.CriarModelCronologica(projetoId, Sessao.Usuario);
            return PartialView("~/Views/LinhaTempo/EtapasLinhaTempo.cshtml", model);
        }

        [HttpGet]
        public ActionResult EtapasLinhaTempoFases(long projetoId, long passagemEtapaId)
        {
            // The stage id is used both to build the phase view and as the model's selected stage.
            var model = LinhaTempoModel.CriarModelFases(projetoId, Sessao.Usuario, passagemEtapaId);
            model.PassagemEtapaId = passagemEtapaId;
            return PartialView("~/Views/LinhaTempo/EtapasLinhaTempo.cshtml", model);
        }

        [HttpGet]
        public ActionResult ListarFasesProjetoEtapa(long projetoId, long etapaId)
        {
            using (var client = new Client<IServicoProjeto>())
            {
                // Lists the phases of one stage of the project.
                var model = client.Proxy.ListarFasesProjetoEtapa(projetoId, etapaId);
                return PartialView("~/Views/LinhaTempo/FasesProjetoEtapa.cshtml", model);
            }
        }

        [HttpGet]
        public ActionResult EtapasLinhaTempoDetalhe(DetalheLinhaTempoDTO model)
        {
            using (var client = new Client<IServicoProjeto>())
            {
                // User and department are overwritten from the session before the posts are
                // requested, so values bound from the query string never reach
                // ListarPostsLinhaTempo.
                model.UsuarioId = Sessao.Usuario.Id.Value;
                model.DepartamentoId = Sessao.Usuario.Departamento;

                model.Posts = client.Proxy.ListarPostsLinhaTempo(model);
                // The project name is looked up separately because the posts call returns only
                // posts.
                model.ProjetoNome = client.Proxy.ObterProjeto(model.ProjetoId, model.UsuarioId).Nome;
                // The stage name is filled only when a stage was requested. Otherwise EtapaNome
                // stays as bound.
                if (model.EtapaId != null)
                {
                    var etapaLinhaTempo = client.Proxy.ObterEtapaLinhaTempo(model.ProjetoId, model.EtapaId.Value);
                    model.EtapaNome = etapaLinhaTempo.Etapa.Nome;
                }
                return PartialView("~/Views/LinhaTempo/Detalhe.cshtml", model);
            }
        }

        [HttpGet]
        public ActionResult ModalImpressaoTimeline(DetalheLinhaTempoDTO model)
        {
            // Echoes the bound filter model back to the print modal without any service call.
            return PartialView("~/Views/Projeto/ModalImpressaoTimeline.cshtml", model);
        }

        [HttpGet]
        public ActionResult ImpressaoTimeline(DetalheLinhaTempoDTO model)
        {
            IEnumerable<PostagemDto> posts = null;
            // Without a stage, the posts come from the project's whole timeline through
            // IServicoTimeline, filtered by Termo. With a stage, ListarPostsLinhaTempo on the
            // project service is used instead.
            if (model.EtapaId == null)
            {
                using (var client = new Client<IServicoTimeline>())
                {
                    posts = client.Proxy.ListarPostsTimelineProjeto(model.ProjetoId, null, Sessao.Usuario.Id.Value, Sessao.Usuario.Departamento, model.Termo);
                }
            }
            using (var client = new Client<IServicoProjeto>())
            {
                // Set before ListarPostsLinhaTempo so that call uses the session user and
                // department.
                model.UsuarioId = Sessao.Usuario.Id.Value;
                model.DepartamentoId = Sessao.Usuario.Departamento;

                if (model.EtapaId != null)
                {
                    posts= client.Proxy.ListarPostsLinhaTempo(model);
                }

                
                // Posts from whichever branch ran are placed on the model, and the print renders
                // the same Detalhe view as EtapasLinhaTempoDetalhe.
                model.Posts = posts;
                model.ProjetoNome = client.Proxy.ObterProjeto(model.ProjetoId, model.UsuarioId).Nome;
                if (model.EtapaId != null)
                {
                    var etapaLinhaTempo = client.Proxy.ObterEtapaLinhaTempo(model.ProjetoId, model.EtapaId.Value);
                    model.EtapaNome = etapaLinhaTempo.Etapa.Nome;
                }
                return PartialView("~/Views/LinhaTempo/Detalhe.cshtml", model);
            }
        }

        [HttpPost]
        public ActionResult SalvarBaseline(LinhaTempoModel linhaTempo, long projetoId)
        {
            try
            {
                using (var client = new Client<IServicoProjeto>())
                {
                    // The timeline model becomes the baseline domain object for the given project,
                    // and the service also receives the user's department.
                    client.Proxy.SalvarBaseline(linhaTempo.CriarDominio(projetoId), Sessao.Usuario.Departamento);
                }
                return Json(new Sucesso<bool>(true));
            }
            catch (FaultException<DomainFaultContract> exception)
            {
                return Json(new Erro<bool, IEnumerable<string>>(false, exception.Detail.Messages));
            }
            catch (Exception)
            {
                return Json(new SucessoMensagem<bool, string>(false, Comum.ErroInesperadoContateAdministrador));
            }
        }

        [HttpGet]
        public ActionResult AdicionarPrevisao(long projetoId, long etapaId)
        {
            // Builds the forecast modal model for one stage of the project.
            var model = PrevisaoModel.CriarModel(projetoId, etapaId);
            return PartialView("~/Views/LinhaTempo/ModalPrevisao.cshtml", model);
        }

        [HttpPost]
        public ActionResult SalvarPrevisao(PrevisaoModel model)
        {
            try
            {
                using (var client = new Client<IServicoProjeto>())
                {
                    // The new forecast date is saved with the project id and the acting user's id.
                    client.Proxy.AtualizarDataPrevisao(model.CriarDominio(), model.ProjetoId, Sessao.Usuario.Id.Value);
                }
                return Json(new Sucesso<bool>(true));
            }
            catch (FaultException<DomainFaultContract> exception)
            {
                return Json(new Erro<bool, IEnumerable<string>>(false, exception.Detail.Messages));
            }
            catch (Exception)
            {
                return Json(new SucessoMensagem<bool, string>(false, Comum.ErroInesperadoContateAdministrador));
            }
        }

        [HttpGet]
        public ActionResult ListarPostsEtapaLinhaTempo(long projetoId, long etapaId)
        {
            using (var client = new Client<IServicoProjeto>())
            {
                // The stage is read only to show its name, and its id goes to ViewBag beside it
                // for the modal.
                var etapaLinhaTempo = client.Proxy.ObterEtapaLinhaTempo(projetoId, etapaId);
                ViewBag.EtapaNome = etapaLinhaTempo.Etapa.Nome;
                ViewBag.EtapaId = etapaId;
                // The posts are wrapped with the user's id and admin flag, plus a fixed false
                // third flag, to build PostagemModel.
                var posts = PostagemModel.CriarModel(client.Proxy.ListarPostsEtapaLinhaTempo(projetoId, etapaId, Sessao.Usuario.Id.Value, Sessao.Usuario.Departamento), Sessao.Usuario.Id.Value, Sessao.Usuario.Administrador, false);
                return PartialView("~/Views/LinhaTempo/ModalListarPosts.cshtml", posts);
            }
        }

        [HttpPost]
        public JsonResult EnviarCobrancaDocumentacao(EmailDto email)
        {
            // idEmail starts at 0 and holds the saved e-mail's id only after
            // SalvarCobrancaDocumentacao returns.
            var idEmail = 0;
            try
            {
                using (var client = new Client<IServicoProjeto>())
                {
                    idEmail = client.Proxy.SalvarCobrancaDocumentacao(email, email.IdProjeto, Sessao.Usuario.Id.Value);
                }

                return Json(new Sucesso<bool>(true));
            }
            catch (FaultException<DomainFaultContract> exception)
            {
                // On failure, the e-mail record is removed by idEmail. If the save call itself
                // threw, idEmail is still 0 when it is passed to RemoverEmail.
                using (var emailClient = new Client<IServicoEmail>())
                {
                    emailClient.Proxy.RemoverEmail(idEmail);
                }

                return Json(new Erro<bool, IEnumerable<string>>(false, exception.Detail.Messages));
            }
            catch (Exception)
            {
                using (var emailClient = new Client<IServicoEmail>())
                {
                    emailClient.Proxy.RemoverEmail(idEmail);
                }
                return Json(new SucessoMensagem<bool, string>(false, Comum.ErroInesperadoContateAdministrador));
            }
        }

        [HttpPost]
        public ActionResult Favoritar(long projetoId, bool favoritar)
        {
            try
            {
                using (var client = new Client<IServicoProjeto>())
                {
                    // A false favoritar adds the favourite and a true one removes it. The second
                    // value in the response is true after adding and false after removing, and the
                    // third is the follower count read after the change. Example: favoritar=false
                    // adds the user and answers (true, true, n).
                    if (!favoritar)
                    {
                        client.Proxy.IncluirFavorito(projetoId, Sessao.Usuario.Id.Value);
                        var totalSeguidoresFavoritar = client.Proxy.ListarSeguidores(projetoId).Count();
                        return Json(new Sucesso<bool, bool, int>(true, true, totalSeguidoresFavoritar));
                    }
                    client.Proxy.RemoverFavorito(projetoId, Sessao.Usuario.Id.Value);
                    var totalSeguidores = client.Proxy.ListarSeguidores(projetoId).Count();
                    return Json(new Sucesso<bool, bool, int>(true, false, totalSeguidores));
                }
            }
            catch (FaultException<DomainFaultContract> exception)
            {
                return Json(new Erro<bool, IEnumerable<string>>(false, exception.Detail.Messages));
            }
            catch
            {
                return Json(new Erro<bool, List<string>>(false, new List<string> { Comum.ErroInesperadoContateAdministrador }));
            }
        }

        public ActionResult ObterRelatorioDadosFinanceiros(long idProjeto, string codigoProjeto)
        {
            // No try here, so service faults are not converted to JSON as they are in
            // ObterRelatorioDadosProjeto. The report call receives the department but not the user
            // id.
            using (var client = new Client<IServicoProjeto>())
            {
                var projeto = new DadosProjeto
                {
                    Id = idProjeto
                };

                // Same xlsx streaming as the project report: codigoProjeto "ABC" gives
                // "DadosFinanceiros-ABC.xlsx".
                return new FileStreamResult(client.Proxy.ObterRelatorioDadosFinanceiros(projeto, Sessao.Usuario.Departamento),
                    "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet")
                {
                    FileDownloadName = string.Format("DadosFinanceiros-{0}.xlsx", codigoProjeto)
                };
            }
        }

        [HttpGet]
        public ActionResult ModalIndicarProjeto(long projetoId)
        {
            // The modal receives only the project id.
            return PartialView("~/Views/Home/Modal/ModalEnviarLinkProjeto.cshtml", projetoId);
        }

        /// <summary>
        /// Has no verb attribute. The success JSON at the end is reached only when the try
        /// completes, and unexpected errors use SucessoArray with a one-item string array.
        /// </summary>
        public ActionResult IndicarProjeto(IndicarProjetoModel indicarProjetoModel)
        {
            try
            {
                // The referral is built with the sender's user id inside the try, so mapping
                // errors get the generic error response.
                var indicacao = indicarProjetoModel.CriarDominio(Sessao.Usuario.Id.Value);
                using (var client = new Client<IServicoProjeto>())
                {
                    client.Proxy.IndicarProjeto(indicacao);
                }
            }
            catch (FaultException<DomainFaultContract> exception)
            {
                return Json(new Erro<bool, IEnumerable<string>>(false, exception.Detail.Messages));
            }
            catch (Exception)
            {
                return Json(new SucessoArray<bool, string[]>(false, new[] { Comum.ErroInesperadoContateAdministrador }));
            }

            return Json(new Sucesso<bool>(true));
        }
    }
}
