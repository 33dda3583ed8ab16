/*
 * Builds report screens as partial views and Excel downloads, each action opening a disposable
 * service client only for its own calls. The structure and organogram reports load one user with
 * their superior and direct subordinates, then count projects per person through `ListarProjetos`,
 * which turns a status id array into a comma-separated string. The pipeline, landbank and
 * project-progress reports take filters from the query string, join array filters with commas, add
 * the session user's department, and either render a page of items or stream an .xlsx file.
 * Department values passed to the service come from the session, never from the request.
 */
using Lansazo.AlphaBook.Controllers;
using Lansazo.AlphaBook.Dominio;
using Lansazo.AlphaBook.Dominio.DTO;
using Lansazo.AlphaBook.Dominio.DTO.Relatorio.AndamentoProjetos;
using Lansazo.AlphaBook.Models.Relatorios;
using Lansazo.AlphaBook.Servicos.Contratos;
using Resource.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;

namespace Lansazo.AlphaBook.Controllers
{
    public class RelatoriosController : BaseController
    {
        [HttpGet]
        public ActionResult Index()
        {
            return PartialView("~/Views/Relatorios/Index.cshtml");
        }

        /// <summary>
        /// Initial structure report for the logged-in user, using only statuses that are not marked
        /// final; `GerarEstrutura` redraws it later for any user with statuses the caller picks.
        /// </summary>
        [HttpGet]
        public ActionResult RelatorioEstrutura()
        {
            var modelo = new RelatorioEstruturaModel();

            //Status dos projetos => para preencher o filtro
            using (var clienteServico = new Client<IServicoProjeto>())
            {
                // The status list fills the view's filter and also supplies the default status set
                // on the next line, so it must be loaded first.
                modelo.Filtros = clienteServico.Proxy.ListarStatusProjetoPorDepartamento(Sessao.Usuario.Departamento);
            }
            // Keeps the ids of statuses whose `Final` flag is false, e.g. statuses 1, 2 and 3 with
            // only 3 final give [1, 2].
            var statusFiltro = modelo.Filtros.Where(x => !x.Final).Select(x => x.Id).ToArray();

            //Obter pessoas da estrutura
            using (var clienteServico = new Client<IServicoUsuario>())
            {
                // `Id.Value` requires the session user to have an id; reading `Value` on an empty
                // nullable throws.
                modelo.Central = clienteServico.Proxy.ObterUsuario(Sessao.Usuario.Id.Value, Sessao.Usuario.Departamento);
                // A user with no superior falls back to id 0; the null check on `Pai` further down
                // covers a lookup that returns nothing.
                modelo.Pai = clienteServico.Proxy.ObterUsuario(modelo.Central.IdUsuarioSuperior ?? 0, Sessao.Usuario.Departamento);
                modelo.Filhos = clienteServico.Proxy.ListarUsuariosFilhos(Sessao.Usuario.Id.Value, Sessao.Usuario.Departamento);
            }

            //Projetos de cada pessoa
            modelo.Central.QuantidadeProjetos = ListarProjetos(Sessao.Usuario.Id.Value, statusFiltro, false).Count();
            // Counts the superior's projects only when a superior was found.
            if (modelo.Pai != null)
            {
                modelo.Pai.QuantidadeProjetos = ListarProjetos(modelo.Central.IdUsuarioSuperior ?? 0, statusFiltro, false).Count();
            }
            // Child counts pass true as the last argument, unlike the user and superior, so the
            // service is asked for last-level projects for them.
            if (modelo.Filhos != null && modelo.Filhos.Count() > 0)
            {
                // `Select` is lazy, so each child's count is fetched when `Filhos` is enumerated,
                // for example by the view, and again on every further enumeration.
                modelo.Filhos = modelo.Filhos.Select(filho =>
                {
                    filho.QuantidadeProjetos = ListarProjetos(filho.Id, statusFiltro, true).Count();
                    return filho;
                });
            }

            return PartialView("~/Views/Relatorios/RelatorioEstrutura.cshtml", modelo);
        }

        /// <summary>
        /// Shared by both structure reports and the project modal; a null status array becomes a
        /// null parameter, and [1, 2, 5] becomes "1,2,5".
        /// </summary>
        private IEnumerable<ProjetoDto> ListarProjetos(int usuarioId, long[] status = null, bool ultimoNivel = false)
        {
            string statusParam = null;
            if (status != null)
            {
                statusParam = string.Join(",", status);
            }
            using (var clienteServico = new Client<IServicoProjeto>())
            {
                return clienteServico.Proxy.ListarProjetosPorResponsavel(usuarioId, statusParam, ultimoNivel);
            }
        }

        /// <summary>
        /// Rebuilds the organogram around any user and status set the caller chooses; unlike the
        /// initial report, the status filter is not derived here, so a null array is passed through
        /// as a null filter.
        /// </summary>
        [HttpGet]
        public ActionResult GerarEstrutura(int usuarioId, long[] status = null)
        {
            var modelo = new RelatorioEstruturaModel();
            //Obter pessoas da estrutura
            using (var clienteServico = new Client<IServicoUsuario>())
            {
                // The central user is loaded by id alone, while the superior and children are
                // still loaded with the session user's department.
                modelo.Central = clienteServico.Proxy.ObterUsuario(usuarioId);
                modelo.Pai = clienteServico.Proxy.ObterUsuario(modelo.Central.IdUsuarioSuperior ?? 0, Sessao.Usuario.Departamento);
                modelo.Filhos = clienteServico.Proxy.ListarUsuariosFilhos(usuarioId, Sessao.Usuario.Departamento);
            }

            modelo.Central.QuantidadeProjetos = ListarProjetos(usuarioId, status, false).Count();
            if (modelo.Pai != null)
            {
                modelo.Pai.QuantidadeProjetos = ListarProjetos(modelo.Central.IdUsuarioSuperior ?? 0, status, false).Count();
            }
            if (modelo.Filhos != null && modelo.Filhos.Count() > 0)
            {
                modelo.Filhos = modelo.Filhos.Select(filho =>
                {
                    filho.QuantidadeProjetos = ListarProjetos(filho.Id, status, true).Count();
                    return filho;
                });
            }

            return PartialView("~/Views/Relatorios/Organograma.cshtml", modelo);
        }

        /// <summary>
        /// Materialises the list with `ToList` before rendering, so the project query runs here
        /// rather than during view rendering.
        /// </summary>
        [HttpGet]
        public ActionResult CarregarProjetosUsuario(int usuarioId, long[] status = null, bool ultimoNivel = false)
        {
            var projetos = ListarProjetos(usuarioId, status, ultimoNivel).ToList();
            return PartialView("~/Views/Relatorios/Modal/RelatorioProjetos.cshtml", projetos);
        }

        /// <summary>
        /// Loads a user's details, fills in one office and one mobile number from their contact
        /// when one is linked, and adds the state list for the modal.
        /// </summary>
        [HttpGet]
        public ActionResult CarregarDetalheUsuario(int usuarioId)
        {
            DadosGeraisUsuarioDto usuario;
            using (var clienteServico = new Client<IServicoUsuario>())
            {
                usuario = clienteServico.Proxy.ObterDadosUsuario(usuarioId);
            }
                
            //Todos os telefones
            if (usuario.ContatoId != null && usuario.ContatoId > 0)
            {
                // Phone lookup runs only when the user has a linked contact with a positive id.
                using (var clientService = new Client<IServicoContato>())
                {
                    var telefones = clientService.Proxy.ListarTelefonesPorContato((long)usuario.ContatoId);
                    // Office phones are picked by the literal type id 1, mobile phones by the
                    // `TipoTelefone.Celular` enum value.
                    var telefonesComerciais = telefones.Where(x => x.IdTipoTelefone == 1);
                    var telefonesCelulares = telefones.Where(x => x.IdTipoTelefone == (int)TipoTelefone.Celular);

                    if (telefonesComerciais != null && telefonesComerciais.Count() > 0)
                    {
                        // When several phones share a type, only the first returned is shown,
                        // formatted with its area code.
                        var tel = telefonesComerciais.First();
                        usuario.TelefoneComercial = tel.Numero.ToPhoneFormat(tel.DDD);
                    }
                    if (telefonesCelulares != null && telefonesCelulares.Count() > 0)
                    {
                        var tel = telefonesCelulares.First();
                        usuario.TelefoneCelular = tel.Numero.ToPhoneFormat(tel.DDD);
                    }
                }
            }

            using (var clienteServicoLocalizacao = new Client<IServicoLocalizacao>())
            {
                // The state list is attached to the DTO so the modal can render it; the view is
                // returned inside the block that holds the location client.
                usuario.UFs = clienteServicoLocalizacao.Proxy.ListarUf();
                return PartialView("~/Views/Relatorios/Modal/RelatorioDetalheUsuario.cshtml", usuario);
            }
        }

        [HttpGet]
        public ActionResult RelatorioPipeline()
        {
            // Sets `OcultarColunas` for non-admin users of department 2 only; every other user
            // sees all columns.
            ViewBag.OcultarColunas = (Sessao.Usuario.Departamento == 2 && !Sessao.Usuario.Administrador);
            // The model is built with the constant 1 here and 2 in the landbank report, not with
            // the session user's department.
            return PartialView("~/Views/Relatorios/RelatorioPipeline.cshtml", new RelatorioModel(1));
        }

        [HttpGet]
        public ActionResult RelatorioLandBanking()
        {
            ViewBag.OcultarColunas = (Sessao.Usuario.Departamento == 2 && !Sessao.Usuario.Administrador);
            return PartialView("~/Views/Relatorios/RelatorioLandBanking.cshtml", new RelatorioModel(2));
        }

        /// <summary>
        /// Returns one page of landbank items; each string array filter is collapsed into one
        /// comma-separated string before the call, and the department comes from the session.
        /// </summary>
        [HttpGet]
        public ActionResult ListarProjetosLandbank(int ordenacao, int tipo, int pagina, string[] estados = null, string cidade = null, string[] idStatus = null, string maturacao = null, string[] usuarios = null, int? tamanhoPagina = null, int? produtoId = null, long? etapaId = null)
        {
            using (var proxy = new Client<IServicoProjeto>())
            {
                // Unlike the pipeline list, this call also forwards maturity, product and stage
                // filters.
                var projetos = proxy.Proxy.ListarProjetosLandbank(
                    Sessao.Usuario.Departamento,
                    ordenacao,
                    tipo,
                    pagina,
                    estados.Join(","),
                    cidade,
                    idStatus.Join(","),
                    usuarios.Join(","),
                    maturacao,
                    tamanhoPagina,
                    produtoId,
                    etapaId
                );
                return PartialView("~/Views/Relatorios/RelatorioLandbankItens.cshtml", projetos);
            }
        }

        /// <summary>
        /// Same filter handling as the landbank list, without maturity, product or stage.
        /// </summary>
        [HttpGet]
        public ActionResult ListarDadosPipeline(int ordenacao, int tipo, int pagina, string[] estados = null, string cidade = null, string[] idStatus = null, string[] usuarios = null, int? tamanhoPagina = null)
        {
            using (var proxy = new Client<IServicoProjeto>())
            {
                var relatorioPipeline = proxy.Proxy.ListarDadosPipeline(
                    Sessao.Usuario.Departamento,
                    ordenacao,
                    tipo,
                    pagina,
                    estados.Join(","),
                    cidade,
                    idStatus.Join(","),
                    usuarios.Join(","),
                    tamanhoPagina
                );
                return PartialView("~/Views/Relatorios/RelatorioPipelineItens.cshtml", relatorioPipeline);
            }
        }

        /// <summary>
        /// Exports the pipeline with the same filters as the on-screen list but with no ordering or
        /// paging, and passes the admin flag so the service can decide what the file contains.
        /// </summary>
        public ActionResult RelatorioPipelineExportar(string[] estados = null, string cidade = null, string[] idStatus = null, string[] usuarios = null)
        {
            using (var proxy = new Client<IServicoProjeto>())
            {
                // The service's stream becomes the response body, sent with the .xlsx content
                // type.
                return new FileStreamResult(
                    proxy.Proxy.RelatorioPipelineExportar(
                        Sessao.Usuario.Departamento,
                        Sessao.Usuario.Administrador,
                        estados.Join(","),
                        cidade,
                        idStatus.Join(","),
                        usuarios.Join(",")
                    ),
                    "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet")
                    {
                        // The download name carries today's date as eight digits in day, month,
                        // year order, with no separators.
                        FileDownloadName = string.Format("RelatorioPipeline-{0}.xlsx", DateTime.Now.ToString("ddMMyyyy"))
                    };
            }
        }

        /// <summary>
        /// Landbank counterpart of the pipeline export, forwarding the extra maturity, product and
        /// stage filters.
        /// </summary>
        public ActionResult RelatorioLandbankExportar(string[] estados = null, string cidade = null, string[] idStatus = null, string maturacao = null, string[] usuarios = null, int? produtoId = null, long? etapaId = null)
        {
            using (var proxy = new Client<IServicoProjeto>())
            {
                return new FileStreamResult(
                    proxy.Proxy.RelatorioLandbankExportar(
                        Sessao.Usuario.Departamento,
                        Sessao.Usuario.Administrador,
                        estados.Join(","),
                        cidade,
                        idStatus.Join(","),
                        usuarios.Join(","),
                        maturacao,
                        produtoId,
                        etapaId
                    ),
                    "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet")
                {
                    FileDownloadName = string.Format("RelatorioLandbank-{0}.xlsx", DateTime.Now.ToString("ddMMyyyy"))
                };
            }
        }

        [HttpGet]
        public ActionResult RelatorioAndamentoProjetos()
        {
            // With no view name, MVC renders the view named after this action; the model here
            // takes the session department.
            return PartialView(new RelatorioModel(Sessao.Usuario.Departamento));
        }

        [HttpGet]
        public ActionResult ListarDadosAndamentoProjetos(FiltroRelatorioAndamentoProjetos filtro)
        {
            ViewBag.Departamento = Sessao.Usuario.Departamento;
            using (var proxy = new Client<IServicoProjeto>())
            {
                // Overwrites any department bound from the request with the session user's before
                // the filter reaches the service.
                filtro.DepartamentoId = Sessao.Usuario.Departamento;
                var projetos = proxy.Proxy.ListarRelatorioAndamentoProjetos(filtro);
                // Rows, the department's stages and the chosen stage id travel together so the
                // view can lay out the stage columns.
                var model = new RelatorioAndamentoProjetosModel()
                {
                    ItensRelatorioAndamentoProjetos = projetos,
                    Etapas = proxy.Proxy.ListarEtapasRelatorioAndamentoProjetos(Sessao.Usuario.Departamento),
                    DepartamentoId = Sessao.Usuario.Departamento,
                    FiltroEtapaId = filtro.EtapaId
                };

                return PartialView("RelatorioAndamentoProjetosItens", model);
            }
        }

        /// <summary>
        /// Exports the same filtered data as `ListarDadosAndamentoProjetos`, again forcing the
        /// session department onto the filter first.
        /// </summary>
        public ActionResult RelatorioAndamentoProjetosExportar(FiltroRelatorioAndamentoProjetos filtro)
        {
            using (var proxy = new Client<IServicoProjeto>())
            {
                filtro.DepartamentoId = Sessao.Usuario.Departamento;

                return new FileStreamResult(
                    proxy.Proxy.ExportarRelatorioAndamentoProjetos(filtro),
                    "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet")
                {
                    FileDownloadName = string.Format("RelatorioAndamentoProjetos-{0}.xlsx", DateTime.Now.ToString("ddMMyyyy"))
                };
            }
        }
    }
}
