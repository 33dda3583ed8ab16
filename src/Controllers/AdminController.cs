/*
 * Serves the admin back office as an ASP.NET MVC controller. It covers contact categories, users,
 * project and protocol statuses, taxonomies and their classifications, e-mails, access profiles,
 * FAQ, cities, links, uses, products and training material. Most areas follow the same cycle: an
 * Index view, a Listar partial fetched with the search model, an Editar view, and Salvar/Excluir
 * actions that answer JSON. Many Editar and Salvar actions first ask
 * IServicoUsuario.UsuarioPossuiPermissao for the session user, choosing Inserir or Alterar from
 * the id, and throw HTTP 403 on refusal. Every service call opens its own Client<T> inside a using
 * block, and the controller keeps no state of its own besides the session.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.Web;
using System.Web.Mvc;
using Lansazo.AlphaBook;
using Lansazo.AlphaBook.Componentes.Permissao;
using Lansazo.AlphaBook.Dominio;
using Lansazo.AlphaBook.Dominio.DTO;
using Lansazo.AlphaBook.Dominio.DTO.Admin.PerfilAcesso;
using Lansazo.AlphaBook.Dominio.Localizacao;
using Lansazo.AlphaBook.Dominio.Mensagens;
using Lansazo.AlphaBook.Models;
using Lansazo.AlphaBook.Models.Admin;
using Lansazo.AlphaBook.Models.Admin.CategoriaContato;
using Lansazo.AlphaBook.Models.Admin.Cidade;
using Lansazo.AlphaBook.Models.Admin.Faq;
using Lansazo.AlphaBook.Servicos.Contratos;
using Lansazo.AlphaBook.Util;
using Resource.Services;
using ClassificacaoModel = Lansazo.AlphaBook.Models.Admin.ClassificacaoModel;
using TaxonomiaModel = Lansazo.AlphaBook.Models.Admin.TaxonomiaModel;

namespace Lansazo.AlphaBook.Controllers
{
    /// <summary>
    /// Declared on the class, so it applies to every action below; the MaterialTreinamento actions
    /// near the end also carry it on themselves.
    /// </summary>
    [Autorizacao(true)]
    public class AdminController : BaseController
    {
        /// <summary>
        /// Renders the default Index view with no model and no service call.
        /// </summary>
        [HttpGet]
        public ActionResult Index()
        {
            return View();
        }

        #region Categoria de Contato
        /// <summary>
        /// Starts the page with an empty search model so the form opens blank; the grid is loaded
        /// afterwards through ListarCategoriaContato.
        /// </summary>
        public ActionResult CategoriaContato()
        {
            return View("CategoriaContato/Index", new PesquisaCategoriaContatoModel());
        }

        [HttpGet]
        public ActionResult ListarCategoriaContato(PesquisaCategoriaContatoModel model)
        {
            // Search, sort and paging are done by the service: Termo, ordenacao, pagina and
            // tamanhoPagina are forwarded unchanged and the result is rendered as is.
            using (var client = new Client<IServicoContato>())
            {
                var resultado = client.Proxy.ListarCategoriasContato(model.Termo, model.ordenacao, model.pagina, model.tamanhoPagina);
                // The data is already fetched into resultado before the using block disposes the
                // client, so returning from inside the block is fine.
                return PartialView("CategoriaContato/Listar", resultado);
            }
        }

        /// <summary>
        /// The permission check runs before any data is loaded. A null id means a new category
        /// (Inserir), and any id means Alterar; for example, id 7 asks for Alterar on
        /// Funcionalidade.Contato.
        /// </summary>
        public ActionResult EditarCategoriaContato(int? id)
        {
            var acao = id == null ? Acao.Inserir : Acao.Alterar;

            using (var client = new Client<IServicoUsuario>())
            {
                // Sessao.Usuario.Id is nullable, and .Value throws InvalidOperationException when
                // it has no value, so this action and all the others that read it need a session
                // user with an id.
                var permissao = client.Proxy.UsuarioPossuiPermissao(Sessao.Usuario.Id.Value,
                                                             Secao.Indefinida,
                                                             Funcionalidade.Contato,
                                                             acao);

                if (!permissao)
                {
                    // The exception is thrown outside any try block, so it reaches the MVC
                    // pipeline as an HTTP 403 instead of becoming a JSON error like the save
                    // failures.
                    throw new System.Web.HttpException((int)System.Net.HttpStatusCode.Forbidden, "Forbidden");
                }
            }

            // For an insert the model keeps Id null and every other field at its default. For an
            // edit it is replaced by CriarModel built over the category loaded by id.
            var model = new CategoriaContatoModel { Id = id };

            if (id != null)
            {
                using (var client = new Client<IServicoContato>())
                {
                    model = model.CriarModel(client.Proxy.ObterCategoria(id.Value));
                }
            }

            return View("CategoriaContato/Editar", model);
        }

        [HttpPost]
        public JsonResult ExcluirCategoriaContato(int id)
        {
            // This is the delete contract shared by all Excluir actions. Success returns Salvou =
            // true. A DomainFaultContract fault returns the service's messages, and any other
            // exception returns one generic message, so the client always gets the same JSON
            // shape.
            try
            {
                using (var client = new Client<IServicoContato>())
                {
                    client.Proxy.ExcluirCategoriaContato(new Dominio.Categoria { Id = id });
                }

                return Json(new { Salvou = true });
            }
            catch (FaultException<Resource.Services.FaultContracts.DomainFaultContract> exception)
            {
                // exception.Detail.Messages carries the service's domain messages, which are
                // passed to the client unchanged for display.
                return Json(new { Salvou = false, Mensagens = exception.Detail.Messages });
            }
            catch
            {
                // The bare catch drops the exception's details; only the resource text
                // Comum.ErroInesperadoContateAdministrador goes back to the client.
                return Json(new { Salvou = false, Mensagens = new List<string> { Comum.ErroInesperadoContateAdministrador } });
            }
        }

        /// <summary>
        /// JSON returned to a GET needs JsonRequestBehavior.AllowGet, because MVC otherwise throws
        /// when the request is a GET. The Existem flag lets the page ask whether contacts are
        /// linked to the category before it deletes it.
        /// </summary>
        [HttpGet]
        public JsonResult ExistemItensAssociadosCategoria(int id)
        {
            using (var client = new Client<IServicoContato>())
            {
                return Json(new { Existem = client.Proxy.ExistemContatosAssociados(new Dominio.Categoria { Id = id }) }, JsonRequestBehavior.AllowGet);
            }
        }

        [HttpPost]
        public JsonResult SalvarCategoriaContato(CategoriaContatoModel model)
        {
            // A null Id and a zero Id both count as new, so a form that posts an empty Id or 0 is
            // treated as an insert; Id 12 is treated as Alterar.
            var acao = model.Id == null || model.Id == 0 ? Acao.Inserir : Acao.Alterar;

            using (var client = new Client<IServicoUsuario>())
            {
                var permissao = client.Proxy.UsuarioPossuiPermissao(Sessao.Usuario.Id.Value,
                                                             Secao.Indefinida,
                                                             Funcionalidade.Contato,
                                                             acao);

                if (!permissao)
                {
                    throw new HttpException((int)System.Net.HttpStatusCode.Forbidden, "Forbidden");
                }
            }

            // The id starts as the posted id, or 0, and is then overwritten with the value
            // returned by SalvarCategoriaContato, so the response carries the id of the saved
            // record, including one just inserted.
            int id = model.Id ?? 0;

            try
            {
                // CriarDominio runs inside the try, so a failure while converting the model also
                // comes back as the generic JSON error instead of propagating.
                var categoria = model.CriarDominio();

                using (var client = new Client<IServicoContato>())
                {
                    id = client.Proxy.SalvarCategoriaContato(categoria);
                }

                return Json(new { Salvou = true, Id = id });
            }
            catch (FaultException<Resource.Services.FaultContracts.DomainFaultContract> exception)
            {
                return Json(new { Salvou = false, Mensagens = exception.Detail.Messages });
            }
            catch
            {
                return Json(new { Salvou = false, Mensagens = new List<string> { Comum.ErroInesperadoContateAdministrador } });
            }
        }
        #endregion

        #region Usuario
        /// <summary>
        /// The initial model comes from UsuarioModel.CriarModel(), not from an empty search model
        /// as in CategoriaContato.
        /// </summary>
        [HttpGet]
        public ActionResult Usuario()
        {
            var model = new UsuarioModel().CriarModel();
            return View("Usuario/Index", model);
        }

        /// <summary>
        /// PesquisaUsuarioModel.CriarModel takes the bound search input and produces the model the
        /// partial renders, so the query itself runs in that helper and not here.
        /// </summary>
        [HttpGet]
        public ActionResult ListarUsuarios(PesquisaUsuarioModel model)
        {
            return PartialView("~/Views/Admin/Usuario/Listar.cshtml", PesquisaUsuarioModel.CriarModel(model));
        }

        /// <summary>
        /// The id is long here, unlike the int ids of categories, cities and FAQ; the check uses
        /// Funcionalidade.Usuario.
        /// </summary>
        [HttpGet]
        public ActionResult EditarUsuario(long? id)
        {
            var acao = id == null ? Acao.Inserir : Acao.Alterar;

            using (var client = new Client<IServicoUsuario>())
            {
                var permissao = client.Proxy.UsuarioPossuiPermissao(Sessao.Usuario.Id.Value,
                                                             Secao.Indefinida,
                                                             Funcionalidade.Usuario,
                                                             acao);

                if (!permissao)
                {
                    throw new System.Web.HttpException((int)System.Net.HttpStatusCode.Forbidden, "Forbidden");
                }
            }

            // CriarModelEdicao receives the edited id (null for a new user) plus the session
            // user's id and domain, so the form is built relative to the logged-in user.
            var model = new UsuarioModel().CriarModelEdicao(id, Sessao.Usuario.Id.Value, Sessao.Usuario.Dominio);

            return View("Usuario/Editar", model);
        }

        /// <summary>
        /// Returns the candidate superiors for a user as select-list JSON. It lists the user's
        /// children in the department, drops every candidate whose id is among them, and, when
        /// users edit themselves, drops their own entry too.
        /// </summary>
        [HttpGet]
        public JsonResult ListarSuperiores(long? usuarioId, long departamentoId, int cargoId)
        {
            using (var client = new Client<IServicoUsuario>())
            {
                // GetValueOrDefault turns a null usuarioId (a user not yet saved) into 0, and the
                // value is then cast to int for the service. Only the children's ids are kept, in
                // the lazy sequence filhos.
                IEnumerable<int> filhos = client.Proxy.ListarUsuariosFilhos(usuarioId: (int)usuarioId.GetValueOrDefault(),
                                                                            departamentoId: departamentoId)
                                                      .Select(x => x.Id);

                // The Where is deferred: the filter against filhos runs only when ToSelectList
                // enumerates superiores, which happens inside this using block while the client is
                // still open.
                var superiores = client.Proxy.ListarSuperiores(departamentoId, cargoId)
                                                                             .Where(x => !x.Id.In(filhos));

                // This applies only when the edited user is the session user. That user is then
                // removed from the list as well, so nobody appears as their own superior.
                if (usuarioId != null && usuarioId.Value == Sessao.Usuario.Id.Value)
                {
                    superiores = superiores.Where(x => x.Id != usuarioId);
                }

                // Each option's text is built as Nome, Sobrenome and the cargo in parentheses; for
                // example, Nome "X", Sobrenome "Y" and Cargo "Z" give "X Y (Z)". The value is the
                // candidate's Id.
                return Json(superiores.ToSelectList(text => text.Nome + " " + text.Sobrenome + " " + "(" + text.Cargo + ")",
                                    value => value.Id), JsonRequestBehavior.AllowGet);
            }
        }

        [HttpGet]
        public JsonResult ObterUsuarioAd(string login)
        {
            // The login is looked up in the session user's domain, not in a domain sent by the
            // client. Sucesso is always true here, and any exception from the lookup propagates
            // instead of producing Sucesso = false.
            return Json(new { Sucesso = true, Usuario = new ActiveDirectoryRepositorio().ObterUsuarioAd(login, Sessao.Usuario.Dominio) }, JsonRequestBehavior.AllowGet);
        }

        [HttpPost]
        public JsonResult SalvarUsuario(UsuarioDto model)
        {
            // UsuarioDto marks a new user with Id 0; any other value is checked as Alterar.
            var acao = model.Id == 0 ? Acao.Inserir : Acao.Alterar;

            using (var client = new Client<IServicoUsuario>())
            {
                var permissao = client.Proxy.UsuarioPossuiPermissao(Sessao.Usuario.Id.Value,
                                                             Secao.Indefinida,
                                                             Funcionalidade.Usuario,
                                                             acao);

                if (!permissao)
                {
                    throw new System.Web.HttpException((int)System.Net.HttpStatusCode.Forbidden, "Forbidden");
                }
            }

            // Builds the domain user by hand. Cargo, Coordenador and Departamento carry only ids,
            // and each text field is trimmed only when it is not null, so " a@b " becomes "a@b".
            // Dominio comes from the session, upper-cased, never from the form, and a null
            // previous superior becomes 0. All of this runs before the try, so an error here is
            // not turned into JSON.
            var usuario = new Usuario
            {
                Id = model.Id,
                Administrador = model.Administrador,
                Inativo = model.Inativo,
                Cargo = new Cargo() { Id = model.IdCargo },
                Coordenador = new Usuario() { Id = model.IdUsuarioSuperior },
                Departamento = new Departamento { Id = model.DepartamentoId },
                DepartamentoAnteriorId = model.DepartamentoAnteriorId,
                Email = model.Email == null ? model.Email : model.Email.Trim(),
                Nome = model.Nome == null ? model.Nome : model.Nome.Trim(),
                Sobrenome = model.Sobrenome == null ? model.Sobrenome : model.Sobrenome.Trim(),
                Login = model.Login == null ? model.Login : model.Login.Trim(),
                Dominio = Sessao.Usuario.Dominio.ToUpper(),
                Funcao = model.Funcao == null ? model.Funcao : model.Funcao.Trim(),
                IdUsuarioCoordenadorAnterior = model.IdUsuarioSuperiorAnterior == null ? 0 : model.IdUsuarioSuperiorAnterior.Value
            };

            // The inactivation time comes from the server's local clock. For an active user
            // DataInativacao is not set here.
            if (model.Inativo)
                usuario.DataInativacao = DateTime.Now;

            try
            {
                using (var client = new Client<IServicoUsuario>())
                {
                    client.Proxy.SalvarUsuario(usuario);
                }
                // Incluso is computed from usuario.Id after the save call and tells the client
                // whether the request was treated as a new user.
                return Json(new { Salvou = true, Incluso = usuario.Id == 0 });
            }
            catch (FaultException<Resource.Services.FaultContracts.DomainFaultContract> exception)
            {
                return Json(new { Salvou = false, Mensagens = exception.Detail.Messages });
            }
            catch
            {
                return Json(new { Salvou = false, Mensagens = new List<string> { Comum.ErroInesperadoContateAdministrador } });
            }
        }
        #endregion

        #region StatusProjeto
        [HttpGet]
        public ActionResult StatusProjeto()
        {
            // The initial model for the status list comes from CriarModel with no arguments.
            var model = new StatusProjetoModel().CriarModel();
            return View("StatusProjeto/Index", model);
        }

        [HttpGet]
        public ActionResult ListarStatusProjeto(PesquisaStatusProjetoModel model)
        {
            // The query runs in PesquisaStatusProjetoModel.CriarModel; this action only chooses
            // the partial view.
            return PartialView("~/Views/Admin/StatusProjeto/Listar.cshtml", PesquisaStatusProjetoModel.CriarModel(model));
        }

        [HttpGet]
        public ActionResult EditarStatusProjeto(long? id)
        {
            // A null id opens an empty form under Inserir; any id loads the status under Alterar
            // on Funcionalidade.StatusProjeto.
            var acao = id == null ? Acao.Inserir : Acao.Alterar;

            using (var client = new Client<IServicoUsuario>())
            {
                var permissao = client.Proxy.UsuarioPossuiPermissao(Sessao.Usuario.Id.Value,
                                                             Secao.Indefinida,
                                                             Funcionalidade.StatusProjeto,
                                                             acao);

                if (!permissao)
                {
                    throw new System.Web.HttpException((int)System.Net.HttpStatusCode.Forbidden, "Forbidden");
                }
            }

            var model = new StatusProjetoModel().CriarModelEdicao(id);
            return View("StatusProjeto/Editar", model);
        }

        [HttpPost]
        public JsonResult SalvarStatusProjeto(StatusProjetoDto model)
        {
            // The DTO marks new records with Id 0, the same rule used by the users, taxonomies,
            // protocol statuses and links.
            var acao = model.Id == 0 ? Acao.Inserir : Acao.Alterar;

            using (var client = new Client<IServicoUsuario>())
            {
                var permissao = client.Proxy.UsuarioPossuiPermissao(Sessao.Usuario.Id.Value,
                                                             Secao.Indefinida,
                                                             Funcionalidade.StatusProjeto,
                                                             acao);

                if (!permissao)
                {
                    throw new System.Web.HttpException((int)System.Net.HttpStatusCode.Forbidden, "Forbidden");
                }
            }

            try
            {
                // The permission check above used IServicoUsuario; saving uses a separate client
                // for IServicoProjeto, opened only after the check passes.
                using (var client = new Client<IServicoProjeto>())
                {
                    client.Proxy.SalvarStatusProjeto(model.CriarDominio());
                }

                // Incluso is read from the posted model, so it reports whether the request was an
                // insert and not anything about the stored record.
                return Json(new { Salvou = true, Incluso = model.Id == 0 });
            }
            catch (FaultException<Resource.Services.FaultContracts.DomainFaultContract> exception)
            {
                return Json(new { Salvou = false, Mensagens = exception.Detail.Messages });
            }
            catch
            {
                return Json(new { Salvou = false, Mensagens = new List<string> { Comum.ErroInesperadoContateAdministrador } });
            }
        }

        [HttpPost]
        public JsonResult ExcluirStatusProjeto(long statusId)
        {
            try
            {
                using (var client = new Client<IServicoProjeto>())
                {
                    // The service receives a StatusProjeto that carries only the id; no other
                    // field is set.
                    client.Proxy.ExcluirStatusProjeto(new StatusProjeto { Id = statusId });
                }

                return Json(new { Salvou = true });

            }
            catch (FaultException<Resource.Services.FaultContracts.DomainFaultContract> exception)
            {
                return Json(new { Salvou = false, Mensagens = exception.Detail.Messages });
            }
            catch
            {
                return Json(new { Salvou = false, Mensagens = new List<string> { Comum.ErroInesperadoContateAdministrador } });
            }
        }
        #endregion

        #region Documentos

        [HttpGet]
        public ActionResult ListarTaxonomia(PesquisaTaxonomiaModel model)
        {
            // Lists taxonomies for the Documentos page; filtering and paging are done inside
            // PesquisaTaxonomiaModel.CriarModel.
            return PartialView("~/Views/Admin/Documentos/Listar.cshtml", PesquisaTaxonomiaModel.CriarModel(model));
        }

        [HttpGet]
        public ActionResult ListarClassificacoesTaxonomia(PesquisaClassificacaoModel model)
        {
            // Lists the classifications of a taxonomy in their own partial, built by
            // PesquisaClassificacaoModel.CriarModel from the bound search input.
            return PartialView("~/Views/Admin/Documentos/ListarClassificacoes.cshtml", PesquisaClassificacaoModel.CriarModel(model));
        }

        [HttpGet]
        public JsonResult ListarDepartamentos()
        {
            using (var client = new Client<Lansazo.AlphaBook.Servicos.Contratos.IServicoDepartamento>())
            {
                // The departments are projected to anonymous objects with only Id and Nome, so the
                // JSON sent to the page holds just those two fields per department.
                return Json(client.Proxy.ListarDepartamentos("").Select(x => new { Id = x.Id, Nome = x.Nome }), JsonRequestBehavior.AllowGet);
            }

        }

        [HttpGet]
        public ActionResult Taxonomia(bool template = false)
        {
            var model = new TaxonomiaModel().CriarModel(template);
            return View("Documentos/Index", model);
        }

        [HttpGet]
        public ActionResult EditarTaxonomia(long? id, bool template = false)
        {
            var model = new TaxonomiaModel().CriarModelEdicao(id, template);
            return View("Documentos/Editar", model);
        }

        [HttpPost]
        public ActionResult SalvarTaxonomia(Lansazo.AlphaBook.Dominio.DTO.TaxonomiaDto model)
        {
            // Taxonomies and classifications are checked under their own Funcionalidade values,
            // Taxonomia here and Classificacao in SalvarClassificacao.
            var acao = model.Id == 0 ? Acao.Inserir : Acao.Alterar;

            using (var client = new Client<IServicoUsuario>())
            {
                var permissao = client.Proxy.UsuarioPossuiPermissao(Sessao.Usuario.Id.Value,
                                                             Secao.Indefinida,
                                                             Funcionalidade.Taxonomia,
                                                             acao);

                if (!permissao)
                {
                    throw new System.Web.HttpException((int)System.Net.HttpStatusCode.Forbidden, "Forbidden");
                }
            }

            try
            {
                using (var client = new Client<IServicoTaxonomia>())
                {
                    client.Proxy.Salvar(model.CriarDominio());
                    // The response is built inside the using block and echoes Template, so the
                    // page can tell which kind of taxonomy was saved alongside Salvou and Incluso.
                    return Json(new { Salvou = true, Incluso = model.Id == 0, Template = model.Template });
                }
            }
            catch (FaultException<Resource.Services.FaultContracts.DomainFaultContract> exception)
            {
                return Json(new { Salvou = false, Mensagens = exception.Detail.Messages });
            }
            catch
            {
                return Json(new { Salvou = false, Mensagens = new List<string> { Comum.ErroInesperadoContateAdministrador } });
            }
        }

        [HttpPost]
        public JsonResult ExcluirTaxonomia(long taxonomiaId)
        {
            try
            {
                using (var client = new Client<IServicoTaxonomia>())
                {
                    // The taxonomy is deleted through a domain object that carries only the id.
                    client.Proxy.Excluir(new Lansazo.AlphaBook.Dominio.Taxonomia { Id = taxonomiaId });
                }

                return Json(new { Salvou = true });

            }
            catch (FaultException<Resource.Services.FaultContracts.DomainFaultContract> exception)
            {
                return Json(new { Salvou = false, Mensagens = exception.Detail.Messages });
            }
            catch
            {
                return Json(new { Salvou = false, Mensagens = new List<string> { Comum.ErroInesperadoContateAdministrador } });
            }
        }

        [HttpGet]
        public ActionResult EditarClassificacao(long? id, long? taxonomiaId, string nome = null)
        {
            ClassificacaoModel model;

            // Passing null explicitly for taxonomiaId and nome on edit keeps any query-string
            // values from changing the loaded record.
            if (id !=null)
                model = new ClassificacaoModel().CriarModelEdicao(id, taxonomiaId: null, nome: null);
            else
                model = new ClassificacaoModel().CriarModelEdicao(Id: null, taxonomiaId: taxonomiaId, nome: nome);

            return View("Documentos/EditarClassificacoes", model);
        }

        [HttpPost]
        public ActionResult SalvarClassificacao(Lansazo.AlphaBook.Dominio.DTO.ClassificacaoTaxonomiaDto model)
        {
            var acao = model.Id == 0 ? Acao.Inserir : Acao.Alterar;

            using (var client = new Client<IServicoUsuario>())
            {
                var permissao = client.Proxy.UsuarioPossuiPermissao(Sessao.Usuario.Id.Value,
                                                             Secao.Indefinida,
                                                             Funcionalidade.Classificacao,
                                                             acao);

                if (!permissao)
                {
                    throw new System.Web.HttpException((int)System.Net.HttpStatusCode.Forbidden, "Forbidden");
                }
            }

            try
            {
                using (var client = new Client<IServicoTaxonomia>())
                {
                    client.Proxy.SalvarClassificacao(model.CriarDominio());
                    // Unlike most saves, the response carries no Incluso flag, only Salvou.
                    return Json(new { Salvou = true });
                }
            }
            catch (FaultException<Resource.Services.FaultContracts.DomainFaultContract> exception)
            {
                return Json(new { Salvou = false, Mensagens = exception.Detail.Messages });
            }
            catch
            {
                return Json(new { Salvou = false, Mensagens = new List<string> { Comum.ErroInesperadoContateAdministrador } });
            }
        }

        [HttpPost]
        public JsonResult ExcluirClassificacao(long Id)
        {
            try
            {
                using (var client = new Client<IServicoTaxonomia>())
                {
                    // The classification is deleted through a domain object that carries only the
                    // id; the parameter is named Id, so the client must post Id.
                    client.Proxy.ExcluirClassificacao(new Lansazo.AlphaBook.Dominio.ClassificacaoTaxonomia { Id = Id });
                }

                return Json(new { Salvou = true });

            }
            catch (FaultException<Resource.Services.FaultContracts.DomainFaultContract> exception)
            {
                return Json(new { Salvou = false, Mensagens = exception.Detail.Messages });
            }
            catch
            {
                return Json(new { Salvou = false, Mensagens = new List<string> { Comum.ErroInesperadoContateAdministrador } });
            }
        }

        #endregion

        #region StatusProtocolo
        [HttpGet]
        public ActionResult StatusProtocolo()
        {
            // The initial model for the protocol-status list comes from CriarModel with no
            // arguments.
            var model = new StatusProtocoloModel().CriarModel();
            return View("StatusProtocolo/Index", model);
        }

        [HttpGet]
        public ActionResult ListarStatusProtocolo(PesquisaStatusProtocoloModel model)
        {
            return PartialView("~/Views/Admin/StatusProtocolo/Listar.cshtml", PesquisaStatusProtocoloModel.CriarModel(model));
        }

        [HttpGet]
        public ActionResult EditarStatusProtocolo(long? id)
        {
            // A null id means a new protocol status (Inserir); any id means Alterar on
            // Funcionalidade.StatusProtocolo.
            var acao = id == null ? Acao.Inserir : Acao.Alterar;

            using (var client = new Client<IServicoUsuario>())
            {
                var permissao = client.Proxy.UsuarioPossuiPermissao(Sessao.Usuario.Id.Value,
                                                             Secao.Indefinida,
                                                             Funcionalidade.StatusProtocolo,
                                                             acao);

                if (!permissao)
                {
                    throw new System.Web.HttpException((int)System.Net.HttpStatusCode.Forbidden, "Forbidden");
                }
            }

            var model = new StatusProtocoloModel().CriarModelEdicao(id);
            return View("StatusProtocolo/Editar", model);
        }

        [HttpPost]
        public JsonResult SalvarStatusProtocolo(StatusProtocoloDto model)
        {
            // The DTO uses Id 0 for a new record; the permission check and the Incluso flag both
            // use this same test.
            var acao = model.Id == 0 ? Acao.Inserir : Acao.Alterar;

            using (var client = new Client<IServicoUsuario>())
            {
                var permissao = client.Proxy.UsuarioPossuiPermissao(Sessao.Usuario.Id.Value,
                                                             Secao.Indefinida,
                                                             Funcionalidade.StatusProtocolo,
                                                             acao);

                if (!permissao)
                {
                    throw new System.Web.HttpException((int)System.Net.HttpStatusCode.Forbidden, "Forbidden");
                }
            }

            try
            {
                // Protocol statuses are saved through IServicoProtocolo, not IServicoProjeto like
                // project statuses.
                using (var client = new Client<IServicoProtocolo>())
                {
                    client.Proxy.SalvarStatusProtocolo(model.CriarDominio());
                }

                return Json(new { Salvou = true, Incluso = model.Id == 0 });
            }
            catch (FaultException<Resource.Services.FaultContracts.DomainFaultContract> exception)
            {
                return Json(new { Salvou = false, Mensagens = exception.Detail.Messages });
            }
            catch
            {
                return Json(new { Salvou = false, Mensagens = new List<string> { Comum.ErroInesperadoContateAdministrador } });
            }
        }

        [HttpPost]
        public JsonResult ExcluirStatusProtocolo(long statusId)
        {
            try
            {
                using (var client = new Client<IServicoProtocolo>())
                {
                    // The protocol status is deleted through a domain object that carries only
                    // statusId as its Id.
                    client.Proxy.ExcluirStatusProtocolo(new StatusProtocolo { Id = statusId });
                }

                return Json(new { Salvou = true });

            }
            catch (FaultException<Resource.Services.FaultContracts.DomainFaultContract> exception)
            {
                return Json(new { Salvou = false, Mensagens = exception.Detail.Messages });
            }
            catch
            {
                return Json(new { Salvou = false, Mensagens = new List<string> { Comum.ErroInesperadoContateAdministrador } });
            }
        }
        #endregion

        #region Email

        [HttpGet]
        public ActionResult Email()
        {
            return View("Email/Index");
        }

        [HttpGet]
        public ActionResult ListarEmail(PesquisaEmailModel model)
        {
            // The e-mail listing is built entirely in PesquisaEmailModel.CriarModel from the bound
            // search input.
            return PartialView("~/Views/Admin/Email/Listar.cshtml", PesquisaEmailModel.CriarModel(model));
        }

        [HttpGet]
        public ActionResult EditarEmail(long? id)
        {
            // CriarModelEdicao loads the e-mail for the given id, with null meaning a blank one.
            var model = new EmailModel().CriarModelEdicao(id);
            return View("Email/Editar", model);
        }

        [HttpPost]
        public JsonResult SalvarEmail(EmailDto model)
        {
            try
            {
                using (var client = new Client<IServicoEmail>())
                {
                    // The save goes through AtualizarEmail, and the response keeps the same
                    // Salvou/Incluso shape as the other saves.
                    client.Proxy.AtualizarEmail(model.CriarDominio());
                }

                return Json(new { Salvou = true, Incluso = model.Id == 0 });
            }
            catch (FaultException<Resource.Services.FaultContracts.DomainFaultContract> exception)
            {
                return Json(new { Salvou = false, Mensagens = exception.Detail.Messages });
            }
            catch
            {
                return Json(new { Salvou = false, Mensagens = new List<string> { Comum.ErroInesperadoContateAdministrador } });
            }
        }
        #endregion

        #region PerfilAcesso

        public ActionResult PerfilAcesso()
        {
            // The search model's type is written with its full namespace because several
            // PerfilAcesso namespaces are imported above.
            return View("PerfilAcesso/Index", new Models.Admin.PerfilAcesso.PesquisaAutorizacaoModel());
        }

        /// <summary>
        /// The action has no verb attribute, so it answers any HTTP method. It sends department,
        /// action, section, administrator flag and paging to ListarAutorizacoes.
        /// </summary>
        public ActionResult ListarPerfisAcesso(Models.Admin.PerfilAcesso.PesquisaAutorizacaoModel model)
        {
            using (var client = new Client<IServicoAutorizacao>())
            {
                var resultado = client.Proxy.ListarAutorizacoes(
                    model.DepartamentoId,
                    model.Acao,
                    model.Secao,
                    model.Administrador,
                    model.pagina,
                    model.tamanhoPagina);
                return PartialView("PerfilAcesso/Listar", resultado);
            }
        }

        [HttpPost]
        public JsonResult SalvarPerfisAcesso(Lansazo.AlphaBook.Dominio.DTO.Admin.PerfilAcesso.AutorizacaoDTO[] perfisAcesso)
        {
            // The whole posted array is converted in one call to AutorizacaoDTO.CriarDominio, and
            // this happens before the try, so a conversion failure propagates instead of becoming
            // JSON.
            var autorizacoes = AutorizacaoDTO.CriarDominio(perfisAcesso);

            try
            {
                using (var client = new Client<IServicoAutorizacao>())
                {
                    // Every profile in the array is sent in a single SalvarAutorizacoes call.
                    client.Proxy.SalvarAutorizacoes(autorizacoes);
                }

                return Json(new { Salvou = true });
            }
            catch (FaultException<Resource.Services.FaultContracts.DomainFaultContract> exception)
            {
                return Json(new { Salvou = false, Mensagens = exception.Detail.Messages });
            }
            catch
            {
                return Json(new { Salvou = false, Mensagens = new List<string> { Comum.ErroInesperadoContateAdministrador } });
            }
        }
        #endregion

        #region Faq
        public ActionResult Faq()
        {
            return View("Faq/Index");
        }

        [HttpGet]
        public ActionResult ListarFaq(PesquisaFaqModel model)
        {
            using (var client = new Client<IServicoFaq>())
            {
                // The page size is fixed at 5 and ignores any size on the search model; pagina 3,
                // for example, asks the service for the third page of five FAQs.
                var faqs = client.Proxy.ListarFaqs(model.Termo, model.pagina, 5);
                return PartialView("~/Views/Admin/Faq/Listar.cshtml", faqs);
            }
        }

        [HttpGet]
        public ActionResult EditarFaq(int? id)
        {
            // A null id means a new FAQ; the check uses Funcionalidade.Faq.
            var acao = id == null ? Acao.Inserir : Acao.Alterar;

            using (var client = new Client<IServicoUsuario>())
            {
                var permissao = client.Proxy.UsuarioPossuiPermissao(Sessao.Usuario.Id.Value,
                                                             Secao.Indefinida,
                                                             Funcionalidade.Faq,
                                                             acao);

                if (!permissao)
                {
                    throw new System.Web.HttpException((int)System.Net.HttpStatusCode.Forbidden, "Forbidden");
                }
            }

            var model = new FaqModel()
                            .CriarModelEdicao(id);

            return View("Faq/Editar", model);
        }

        [HttpPost]
        public JsonResult SalvarFaq(FaqModel model)
        {
            // The check uses Funcionalidade.GestaoDeConteudo, with Id 0 treated as an insert.
            var acao = model.Id == 0 ? Acao.Inserir : Acao.Alterar;

            using (var client = new Client<IServicoUsuario>())
            {
                var permissao = client.Proxy.UsuarioPossuiPermissao(Sessao.Usuario.Id.Value,
                                                             Secao.Indefinida,
                                                             Funcionalidade.GestaoDeConteudo,
                                                             acao);

                if (!permissao)
                {
                    throw new System.Web.HttpException((int)System.Net.HttpStatusCode.Forbidden, "Forbidden");
                }
            }

            var faq = model.CriarDominio();
            // The author is set after CriarDominio, so the saved FAQ always names the session user
            // and never a user sent in the form.
            faq.Usuario = new Usuario { Id = Sessao.Usuario.Id.Value };

            try
            {
                using (var client = new Client<IServicoFaq>())
                {
                    client.Proxy.Salvar(faq);
                }

                return Json(new { Salvou = true });

            }
            catch (FaultException<Resource.Services.FaultContracts.DomainFaultContract> exception)
            {
                return Json(new { Salvou = false, Mensagens = exception.Detail.Messages });
            }
            catch
            {
                return Json(new { Salvou = false, Mensagens = new List<string> { Comum.ErroInesperadoContateAdministrador } });
            }
        }

        [HttpPost]
        public JsonResult ExcluirFaq(int faqId)
        {
            try
            {
                using (var client = new Client<IServicoFaq>())
                {
                    // Unlike most deletes, the service takes the plain int id instead of a domain
                    // object.
                    client.Proxy.Excluir(faqId);
                }

                return Json(new { Salvou = true });

            }
            catch (FaultException<Resource.Services.FaultContracts.DomainFaultContract> exception)
            {
                return Json(new { Salvou = false, Mensagens = exception.Detail.Messages });
            }
            catch
            {
                return Json(new { Salvou = false, Mensagens = new List<string> { Comum.ErroInesperadoContateAdministrador } });
            }
        }
        #endregion

        #region Cidade

        public ActionResult Cidade()
        {
            // Starts with an empty search model; the grid comes from ListarCidades.
            return View("Cidade/Index", new PesquisaCidadeModel());
        }

        public ActionResult ListarCidades(PesquisaCidadeModel model)
        {
            using (var client = new Client<IServicoLocalizacao>())
            {
                // Arguments follow the service's positional order: page, states, initial letter,
                // term, page size, sort and type. The selected states are passed through Join with
                // a comma separator into one string.
                var resultado = client.Proxy.ListarCidades(model.pagina, model.Estados.Join(","), model.Letra, model.Termo, model.tamanhoPagina, model.ordenacao, model.tipo);

                return PartialView("Cidade/Listar", resultado);
            }
        }

        [HttpPost]
        public JsonResult ExcluirCidade(int idCidade)
        {
            try
            {
                // Without braces, the using covers only the next statement; the client is disposed
                // right after ExcluirCidade and before the JSON is built.
                using (var client = new Client<IServicoLocalizacao>())
                    client.Proxy.ExcluirCidade(new Cidade { Id = idCidade });

                return Json(new { Salvou = true });
            }
            catch (FaultException<Resource.Services.FaultContracts.DomainFaultContract> exception)
            {
                return Json(new { Salvou = false, Mensagens = exception.Detail.Messages });
            }
            catch
            {
                return Json(new { Salvou = false, Mensagens = new List<string> { Comum.ErroInesperadoContateAdministrador } });
            }
        }

        public ActionResult EditarCidade(int? id)
        {
            // A null id means a new city (Inserir), checked on Funcionalidade.Cidade.
            var acao = id == null ? Acao.Inserir : Acao.Alterar;

            using (var client = new Client<IServicoUsuario>())
            {
                var permissao = client.Proxy.UsuarioPossuiPermissao(Sessao.Usuario.Id.Value,
                                                                    Secao.Indefinida,
                                                                    Funcionalidade.Cidade,
                                                                    acao);
                if (!permissao)
                {
                    throw new System.Web.HttpException((int)System.Net.HttpStatusCode.Forbidden, "Forbidden");
                }
            }

            var model = new CidadeModel { Id = id };

            // Without braces, the if governs the whole using block that follows, so the service is
            // contacted only when editing.
            if (id != null)
                using (var client = new Client<IServicoLocalizacao>())
                {
                    model = model.CriarModel(client.Proxy.ObterCidadePorId(id.Value));
                }

            return View("Cidade/Editar", model);
        }

        [HttpGet]
        public JsonResult ExistemItensAssociadosCidade(int idCidade)
        {
            using (var client = new Client<IServicoLocalizacao>())
            {
                // Lets the page check for linked records before deleting a city. It is a GET, so
                // AllowGet is required.
                return Json(new { Existem = client.Proxy.ExistemItensAssociadosCidade(new Cidade { Id = idCidade }) }, JsonRequestBehavior.AllowGet);
            }
        }

        [HttpPost]
        public JsonResult SalvarCidade(CidadeModel model)
        {
            // Both null and 0 mean a new city, the same rule as SalvarCategoriaContato.
            var acao = model.Id == null || model.Id == 0 ? Acao.Inserir : Acao.Alterar;

            using (var client = new Client<IServicoUsuario>())
            {
                var permissao = client.Proxy.UsuarioPossuiPermissao(Sessao.Usuario.Id.Value,
                                                                    Secao.Indefinida,
                                                                    Funcionalidade.Cidade,
                                                                    acao);

                if (!permissao)
                {
                    throw new System.Web.HttpException((int)System.Net.HttpStatusCode.Forbidden, "Forbidden");
                }
            }

            try
            {
                // CriarDominio runs inside the try, so conversion errors also come back as the
                // generic JSON failure.
                var cidade = model.CriarDominio();

                using (var client = new Client<IServicoLocalizacao>())
                    client.Proxy.SalvarCidade(cidade);

                return Json(new { Salvou = true });
            }
            catch (FaultException<Resource.Services.FaultContracts.DomainFaultContract> exception)
            {
                return Json(new { Salvou = false, Mensagens = exception.Detail.Messages });
            }
            catch
            {
                return Json(new { Salvou = false, Mensagens = new List<string> { Comum.ErroInesperadoContateAdministrador } });
            }
        }
        #endregion

        #region Link

        [HttpGet]
        public ActionResult Link()
        {
            return View("Link/Index");
        }

        [HttpGet]
        public ActionResult ListarLink(PesquisaLinkModel model)
        {
            // Links are listed through PesquisaLinkModel.CriarModel, which also runs the search.
            return PartialView("~/Views/Admin/Link/Listar.cshtml", PesquisaLinkModel.CriarModel(model));
        }

        [HttpGet]
        public ActionResult EditarLink(int? id)
        {
            // Links are checked under Funcionalidade.GestaoDeConteudo and not under a
            // Funcionalidade of their own.
            var acao = id == null ? Acao.Inserir : Acao.Alterar;

            using (var client = new Client<IServicoUsuario>())
            {
                var permissao = client.Proxy.UsuarioPossuiPermissao(Sessao.Usuario.Id.Value,
                                                             Secao.Indefinida,
                                                             Funcionalidade.GestaoDeConteudo,
                                                             acao);

                if (!permissao)
                {
                    throw new System.Web.HttpException((int)System.Net.HttpStatusCode.Forbidden, "Forbidden");
                }
            }

            var model = new LinkModel().CriarModelEdicao(id);

            return View("Link/Editar", model);
        }

        [HttpPost]
        public JsonResult SalvarLink(LinkDto model)
        {
            var acao = model.Id == 0 ? Acao.Inserir : Acao.Alterar;

            using (var client = new Client<IServicoUsuario>())
            {
                var permissao = client.Proxy.UsuarioPossuiPermissao(Sessao.Usuario.Id.Value,
                                                             Secao.Indefinida,
                                                             Funcionalidade.GestaoDeConteudo,
                                                             acao);

                if (!permissao)
                {
                    throw new System.Web.HttpException((int)System.Net.HttpStatusCode.Forbidden, "Forbidden");
                }
            }

            try
            {
                using (var client = new Client<IServicoProjeto>())
                    client.Proxy.SalvarLink(model.CriarDominio(Sessao.Usuario.Id.Value));

                return Json(new { Salvou = true, Incluso = model.Id == 0 });
            }
            catch (FaultException<Resource.Services.FaultContracts.DomainFaultContract> exception)
            {
                return Json(new { Salvou = false, Mensagens = exception.Detail.Messages });
            }
            catch
            {
                return Json(new { Salvou = false, Mensagens = new List<string> { Comum.ErroInesperadoContateAdministrador } });
            }
        }

        [HttpPost]
        public JsonResult ExcluirLink(int linkId)
        {
            try
            {
                using (var client = new Client<IServicoProjeto>())
                {
                    // The link is removed by plain int id through IServicoProjeto.RemoverLink.
                    client.Proxy.RemoverLink(linkId);
                }

                return Json(new { Salvou = true });

            }
            catch (FaultException<Resource.Services.FaultContracts.DomainFaultContract> exception)
            {
                return Json(new { Salvou = false, Mensagens = exception.Detail.Messages });
            }
            catch
            {
                return Json(new { Salvou = false, Mensagens = new List<string> { Comum.ErroInesperadoContateAdministrador } });
            }
        }

        #endregion

        #region Uso

        [HttpGet]
        public ActionResult Uso()
        {
            return View("Uso/Index");
        }

        /// <summary>
        /// ordenacao, tipo and pagina are non-nullable ints, so a request missing any of them fails
        /// MVC parameter binding with an exception before the body runs.
        /// </summary>
        [HttpGet]
        public ActionResult ListarUsos(int ordenacao, int tipo, int pagina)
        {
            using (var client = new Client<IServicoProjeto>())
            {
                var usos = client.Proxy.PesquisarUsos(ordenacao, tipo, pagina);
                return PartialView("~/Views/Admin/Uso/Listar.cshtml", usos);
            }
        }

        [HttpGet]
        public ActionResult EditarUso(int? id)
        {
            // A null id means a new use (Inserir), checked on Funcionalidade.Uso.
            var acao = id == null ? Acao.Inserir : Acao.Alterar;

            using (var client = new Client<IServicoUsuario>())
            {
                var permissao = client.Proxy.UsuarioPossuiPermissao(Sessao.Usuario.Id.Value,
                                                             Secao.Indefinida,
                                                             Funcionalidade.Uso,
                                                             acao);

                if (!permissao)
                {
                    throw new System.Web.HttpException((int)System.Net.HttpStatusCode.Forbidden, "Forbidden");
                }
            }

            // A fresh domain Uso is used for an insert; for an edit it is replaced by the one from
            // ObterUso. The view binds to the domain object directly, without a model class.
            var uso = new Lansazo.AlphaBook.Dominio.Uso();

            if (id != null)
            {
                using (var client = new Client<IServicoProjeto>())
                {
                    uso = client.Proxy.ObterUso(id.Value);
                }
            }

            return View("Uso/Editar", uso);
        }

        [HttpPost]
        public JsonResult SalvarUso(Lansazo.AlphaBook.Dominio.Uso uso)
        {
            // Any Id of 0 or below counts as an insert; for example, Id -1 is checked as Inserir
            // and Id 4 as Alterar.
            var acao = (uso.Id <= 0) ? Acao.Inserir : Acao.Alterar;

            using (var client = new Client<IServicoUsuario>())
            {
                var permissao = client.Proxy.UsuarioPossuiPermissao(Sessao.Usuario.Id.Value,
                                                             Secao.Indefinida,
                                                             Funcionalidade.Uso,
                                                             acao);

                if (!permissao)
                {
                    throw new System.Web.HttpException((int)System.Net.HttpStatusCode.Forbidden, "Forbidden");
                }
            }

            try
            {
                using (var client = new Client<IServicoProjeto>())
                {
                    client.Proxy.SalvarUso(uso);
                }

                // Incluso is read from uso.Id after SalvarUso returns, and it is true only for an
                // Id of exactly 0.
                return Json(new { Salvou = true, Incluso = uso.Id == 0 });
            }
            catch (FaultException<Resource.Services.FaultContracts.DomainFaultContract> exception)
            {
                return Json(new { Salvou = false, Mensagens = exception.Detail.Messages });
            }
            catch
            {
                return Json(new { Salvou = false, Mensagens = new List<string> { Comum.ErroInesperadoContateAdministrador } });
            }
        }

        [HttpPost]
        public JsonResult ExcluirUso(int id)
        {
            try
            {
                using (var client = new Client<IServicoProjeto>())
                {
                    // The use is deleted by plain int id.
                    client.Proxy.ExcluirUso(id);
                }

                return Json(new { Salvou = true });
            }
            catch (FaultException<Resource.Services.FaultContracts.DomainFaultContract> exception)
            {
                return Json(new { Salvou = false, Mensagens = exception.Detail.Messages });
            }
            catch
            {
                return Json(new { Salvou = false, Mensagens = new List<string> { Comum.ErroInesperadoContateAdministrador } });
            }
        }

        #endregion

        #region Produto

        [HttpGet]
        public ActionResult Produto()
        {
            return View("Produto/Index");
        }

        /// <summary>
        /// These parameters are also required ints, like those of ListarUsos, and the search runs
        /// in PesquisarProdutos.
        /// </summary>
        [HttpGet]
        public ActionResult ListarProdutos(int ordenacao, int tipo, int pagina)
        {
            using (var client = new Client<IServicoProjeto>())
            {
                var produtos = client.Proxy.PesquisarProdutos(ordenacao, tipo, pagina);
                return PartialView("~/Views/Admin/Produto/Listar.cshtml", produtos);
            }
        }

        [HttpGet]
        public ActionResult EditarProduto(int? id)
        {
            // A null id means a new product, checked on Funcionalidade.Produto.
            var acao = id == null ? Acao.Inserir : Acao.Alterar;

            using (var client = new Client<IServicoUsuario>())
            {
                var permissao = client.Proxy.UsuarioPossuiPermissao(Sessao.Usuario.Id.Value,
                                                             Secao.Indefinida,
                                                             Funcionalidade.Produto,
                                                             acao);

                if (!permissao)
                {
                    throw new System.Web.HttpException((int)System.Net.HttpStatusCode.Forbidden, "Forbidden");
                }
            }

            // A fresh domain Produto is used for an insert, or the one from ObterProduto for an
            // edit, and it is passed to the view as is.
            var produto = new Lansazo.AlphaBook.Dominio.Produto();

            if (id != null)
            {
                using (var client = new Client<IServicoProjeto>())
                {
                    produto = client.Proxy.ObterProduto(id.Value);
                }
            }

            return View("Produto/Editar", produto);
        }

        [HttpPost]
        public JsonResult SalvarProduto(Lansazo.AlphaBook.Dominio.Produto produto)
        {
            // Only an Id above 0 counts as Alterar, so 0 and negative ids are checked as Inserir,
            // the same split as SalvarUso.
            var acao = (produto.Id > 0) ? Acao.Alterar : Acao.Inserir;

            using (var client = new Client<IServicoUsuario>())
            {
                var permissao = client.Proxy.UsuarioPossuiPermissao(Sessao.Usuario.Id.Value,
                                                             Secao.Indefinida,
                                                             Funcionalidade.Produto,
                                                             acao);

                if (!permissao)
                {
                    throw new System.Web.HttpException((int)System.Net.HttpStatusCode.Forbidden, "Forbidden");
                }
            }

            try
            {
                using (var client = new Client<IServicoProjeto>())
                {
                    client.Proxy.SalvarProduto(produto);
                }

                // Incluso is read from produto.Id after SalvarProduto returns and is true only for
                // an Id of exactly 0.
                return Json(new { Salvou = true, Incluso = produto.Id == 0 });
            }
            catch (FaultException<Resource.Services.FaultContracts.DomainFaultContract> exception)
            {
                return Json(new { Salvou = false, Mensagens = exception.Detail.Messages });
            }
            catch
            {
                return Json(new { Salvou = false, Mensagens = new List<string> { Comum.ErroInesperadoContateAdministrador } });
            }
        }

        [HttpPost]
        public JsonResult ExcluirProduto(int id)
        {
            try
            {
                using (var client = new Client<IServicoProjeto>())
                {
                    // The product is deleted by plain int id.
                    client.Proxy.ExcluirProduto(id);
                }

                return Json(new { Salvou = true });
            }
            catch (FaultException<Resource.Services.FaultContracts.DomainFaultContract> exception)
            {
                return Json(new { Salvou = false, Mensagens = exception.Detail.Messages });
            }
            catch
            {
                return Json(new { Salvou = false, Mensagens = new List<string> { Comum.ErroInesperadoContateAdministrador } });
            }
        }

        #endregion

        #region MaterialTreinamento
        [Autorizacao(true)]
        [HttpGet]
        public ActionResult Material()
        {
            // The training-material page lives under the MaterialTreinamento view folder even
            // though the action is called Material.
            return View("MaterialTreinamento/Index");
        }

        [Autorizacao(true)]
        [HttpGet]
        public ActionResult ListarMaterial(int ordenacao, int tipo, int pagina)
        {
            using (var client = new Client<IServicoArquivo>())
            {
                // Material is searched through IServicoArquivo, with the same three required int
                // parameters as uses and products.
                var materiais = client.Proxy.PesquisarMaterial(ordenacao, tipo, pagina);
                return PartialView("~/Views/Admin/MaterialTreinamento/Listar.cshtml", materiais);
            }
        }

        [Autorizacao(true)]
        [HttpGet]
        public ActionResult EditarMaterial()
        {
            // The edit view receives no model, so it is a blank form for new material; there is no
            // id parameter.
            return View("~/Views/Admin/MaterialTreinamento/Editar.cshtml");
        }

        [Autorizacao(true)]
        [HttpPost]
        public JsonResult SalvarMaterial(MaterialTreinamentoModel material)
        {
            try
            {
                using (var client = new Client<IServicoArquivo>())
                {
                    client.Proxy.SalvarMaterial(material.ToDominio(Sessao.Usuario.Id.Value));
                }

                return Json(new { Salvou = true });
            }
            catch (FaultException<Resource.Services.FaultContracts.DomainFaultContract> exception)
            {
                return Json(new { Salvou = false, Mensagens = exception.Detail.Messages });
            }
            catch
            {
                return Json(new { Salvou = false, Mensagens = new List<string> { Comum.ErroInesperadoContateAdministrador } });
            }
        }

        [Autorizacao(true)]
        [HttpPost]
        public JsonResult ExcluirMaterial(int id)
        {
            try
            {
                using (var client = new Client<IServicoArquivo>())
                {
                    // The material is deleted by plain int id through IServicoArquivo.
                    client.Proxy.ExcluirMaterial(id);
                }

                return Json(new { Salvou = true });
            }
            catch (FaultException<Resource.Services.FaultContracts.DomainFaultContract> exception)
            {
                return Json(new { Salvou = false, Mensagens = exception.Detail.Messages });
            }
            catch
            {
                return Json(new { Salvou = false, Mensagens = new List<string> { Comum.ErroInesperadoContateAdministrador } });
            }
        }

        #endregion
    }
}
