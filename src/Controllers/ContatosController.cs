/*
 * Serves the contacts area of an ASP.NET MVC application: filtered contact lists, contact details
 * and creation, contact evaluations, city and project autocomplete, CPF/CNPJ/CRECI duplicate
 * checks and vCard export. Every action that reaches the back end opens a short-lived Client proxy
 * for a service contract inside a using block, calls it, and then renders a partial view or
 * returns JSON. The current user comes from Sessao.Usuario, read on each request. The save,
 * evaluate and project-association actions turn DomainFaultContract faults into their messages,
 * and any other exception into a generic message, in a { Result, Mensagens } JSON shape.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.ServiceModel;
using System.Web.Mvc;
using System.Web.Script.Serialization;
using Lansazo.AlphaBook.Dominio;
using Lansazo.AlphaBook.Dominio.DTO;
using Lansazo.AlphaBook.Dominio.DTO.Projeto;
using Lansazo.AlphaBook.Dominio.Enumeradores;
using Lansazo.AlphaBook.Dominio.Mensagens;
using Lansazo.AlphaBook.Models.Contatos;
using Lansazo.AlphaBook.Models.Home;
using Lansazo.AlphaBook.Servicos.Contratos;
using Resource.Services;
using Resource.Services.FaultContracts;

namespace Lansazo.AlphaBook.Controllers
{
    public class ContatosController : BaseController
    {
        /// <summary>
        /// Reads the session user's id on every access; Nullable.Value throws
        /// InvalidOperationException if the session user has no id.
        /// </summary>
        private Int32 _usuarioId { get { return Sessao.Usuario.Id.Value; } }

        public ContatosController()
        {
        }

        /// <summary>
        /// Turns off MVC request validation for this action, so tileProjeto can contain characters
        /// such as angle brackets without the request being rejected.
        /// </summary>
        [ValidateInput(false)]
        public ActionResult Index(string tileProjeto, long? projetoId = null)
        {
            // The enum members are converted to int because Cargo is compared as an integer; only
            // these three roles get printing enabled.
            var podeImprimir = Sessao.Usuario.Cargo == Convert.ToInt32(Enumeradores.Cargo.Administrativo) ||
                               Sessao.Usuario.Cargo == Convert.ToInt32(Enumeradores.Cargo.Corretor) ||
                               Sessao.Usuario.Cargo == Convert.ToInt32(Enumeradores.Cargo.Gerente);
            // The view is treated as the initial home when no project is given, e.g. projetoId
            // null gives HomeInicial true and projetoId 12 gives false.
            var homeInicial = !projetoId.HasValue;

            return PartialView("~/Views/Contatos/Index.cshtml", new FiltroContatoModel
            {
                IdProjeto = projetoId,
                TileProjeto = tileProjeto,
                PodeImprimir = podeImprimir,
                HomeInicial = homeInicial
            });
        }

        [HttpGet]
        public ActionResult ListarContatos(FiltroContatoModel model)
        {
            // When the "all projects" option is checked, it overrides any project id posted with
            // it, so the service is not limited to one project.
            if (model.TodosProjetos.HasValue && model.TodosProjetos.Value)
            {
                model.IdProjeto = null;
            }

            using (var proxy = new Client<IServicoContato>())
            {
                // Selected contact types and states are sent as comma-separated strings, e.g.
                // UfsSelecionados ["SP","RJ"] becomes "SP,RJ"; the remaining arguments are
                // positional, so their order must match the service contract.
                var contatos = proxy.Proxy.ListarContatos(_usuarioId
                    , model.Pagina
                    , model.TiposContatosSelecionadas.Join(",")
                    , model.UfsSelecionados.Join(",")
                    , model.Cidade
                    , model.MeusProjetos.GetValueOrNull()
                    , model.ProjetosSeguidos.GetValueOrNull()
                    , null
                    , model.Letra
                    , model.IdProjeto
                    , model.TermoBusca
                    , true
                    , model.IdsContatos
                    , 16
                    , false);

                return PartialView("~/Views/Contatos/Contatos.cshtml", contatos);
            }
        }

        [HttpGet]
        public ActionResult ListarContatosT(FiltroContatoModel model)
        {
            if (model.TodosProjetos.HasValue && model.TodosProjetos.Value)
            {
                model.IdProjeto = null;
            }

            using (var proxy = new Client<IServicoContato>())
            {
                var contatos = proxy.Proxy.ListarContatos(_usuarioId
                    , model.Pagina
                    , model.TiposContatosSelecionadas.Join(",")
                    , model.UfsSelecionados.Join(",")
                    , model.Cidade
                    , model.MeusProjetos.GetValueOrNull()
                    , model.ProjetosSeguidos.GetValueOrNull()
                    , null
                    , model.Letra
                    , model.IdProjeto
                    , model.TermoBusca
                    , true
                    , model.IdsContatos
                    , 16
                    , false);

                return PartialView("~/Views/Contatos/ContatosListaImpressao.cshtml", contatos);
            }
        }

        [HttpGet]
        public ActionResult EditarContato(long contatoId, long? avaliacaoId, long? projetoId = null)
        {
            ContatoModel modelo;
            using (var proxy = new Client<IServicoContato>())
            {
                // Loads the contact as seen by the current user, builds the view model, then
                // attaches the evaluation id so the detail view can open that evaluation.
                modelo = ContatoModel.CriarModel(proxy.Proxy.ObterContato(contatoId, Sessao.Usuario.Id.GetValueOrDefault()), Sessao.Usuario.Id.Value, projetoId);
                modelo.IdAvaliacao = avaliacaoId;
            }
            return PartialView("~/Views/Contatos/ContatoDetalhe.cshtml", modelo);
        }

        [HttpGet]
        public ActionResult AdicionarContato(long? projetoId = null)
        {
            // Starts an empty contact form bound to the current user and, when given, to a
            // project.
            return PartialView("~/Views/Contatos/AdicionarContato.cshtml", new ContatoModel(Sessao.Usuario.Id.Value, projetoId));
        }

        [HttpGet]
        public ActionResult ContatoAvaliacao(long contatoId, long? avaliacaoId, long? projetoId = null)
        {
            // Normalises a project id of 0 to null, e.g. 0 becomes null and 5 stays 5, so later
            // checks only need to test for null.
            projetoId = projetoId == null || projetoId == 0 ? (long?)null : projetoId;

            using (var proxy = new Client<IServicoContato>())
            {
                // Both calls share one proxy: the first loads the contact's evaluations with no
                // sort, type or page filter, the second loads the chosen evaluation, or id 0 when
                // none is given.
                var model = AvaliacaoContatoModel.CriarModel(proxy.Proxy.ListarAvaliacoes(contatoId, null, null, null), proxy.Proxy.ObterAvaliacao(avaliacaoId.GetValueOrDefault()), projetoId, contatoId);
                return PartialView("~/Views/Contatos/ContatoAvaliacao.cshtml", model);
            }
        }

        [HttpGet]
        public ActionResult ListarAvaliacoes(long contatoId, int? ordenacao, int? tipo, int pagina, string texto = null, int[] tipoNota = null, long? projetoId = null)
        {
            using (var proxy = new Client<IServicoContato>())
            {
                // The note filter is sent only when the array is non-empty and its first element
                // is above -1, e.g. [-1] sends null and [3,5] sends "3,5"; only the first element
                // is checked.
                var avaliacoes = proxy.Proxy.ListarAvaliacoes(contatoId, ordenacao, tipo,pagina, texto, (tipoNota != null && tipoNota.Length != 0 && tipoNota[0] > -1 ) ? string.Join(",", tipoNota):null);

                // Sets per-request fields on each evaluation item; ToList forces the lambda to run
                // before the view renders, so the view sees the project, user and admin flags.
                avaliacoes = avaliacoes.Select(x =>
                {
                    x.ProjetoId = projetoId;
                    x.UsuarioLogadoId = _usuarioId;
                    x.Administrador = Sessao.Usuario.Administrador;
                    return x;
                }).ToList();

                return PartialView("~/Views/Contatos/AvaliacaoItens.cshtml", avaliacoes);
            }
        }

        [HttpGet]
        public ActionResult CarregarAvaliacaoNotas(long contatoId)
        {
            // Any failure, including a view rendering error, is returned as Result false with the
            // generic message rather than as an error page.
            try
            {
                ContatoModel contato;
                AvaliacaoContatoModel avaliado;
                using (var proxy = new Client<IServicoContato>())
                {
                    // Uses the single-argument ListarAvaliacoes call and no evaluation, so the
                    // notes view covers all of the contact's evaluations.
                    avaliado = AvaliacaoContatoModel.CriarModel(proxy.Proxy.ListarAvaliacoes(contatoId), null);
                }

                // Renders the notes fragment to a string so it can travel inside the JSON
                // response.
                string htmlAvaliacao = this.RenderViewToString("~/Views/Contatos/AvaliacaoNotas.cshtml", avaliado);

                using (var proxy = new Client<IServicoContato>())
                {
                    // A second proxy loads the contact for the average view; both HTML fragments
                    // are returned together so the client can refresh them at once.
                    contato = ContatoModel.CriarModel(proxy.Proxy.ObterContato(contatoId, Sessao.Usuario.Id.Value), Sessao.Usuario.Id.Value, null);
                }

                string htmlMedia = this.RenderViewToString("~/Views/Contatos/AvaliacaoMedia.cshtml", contato);

                // AllowGet is required because this is a GET action; without it MVC refuses to
                // return JSON for a GET request.
                return Json(new { Result = true, HtmlAvaliadoModel = htmlAvaliacao, HtmlContatoModel = htmlMedia }, JsonRequestBehavior.AllowGet);
            }
            catch (Exception)
            {
                return Json(new { Result = false, Mensagens = new List<string> { Comum.ErroInesperadoContateAdministrador } }, JsonRequestBehavior.AllowGet);
            }
        }

        [HttpPost]
        public JsonResult SalvarContato(ContatoModel contatoModel)
        {
            try
            {
                long contatoId;
                using (var proxy = new Client<IServicoContato>())
                {
                    // Converts the posted form into the domain object stamped with the current
                    // user, and the service returns the id of the saved contact.
                    var contato = contatoModel.CriarDominio(_usuarioId);
                    contatoId = proxy.Proxy.SalvarContato(contato, _usuarioId);
                }

                return Json(new { Result = true, Id = contatoId });
            }
            catch (FaultException<DomainFaultContract> exception)
            {
                // Domain validation faults from the service carry user-facing messages, which are
                // passed through unchanged.
                return Json(new { Result = false, Mensagens = exception.Detail.Messages });
            }
            catch (Exception)
            {
                return Json(new { Result = false, Mensagens = new List<string> { Comum.ErroInesperadoContateAdministrador } });
            }
        }

        [HttpPost]
        public JsonResult ListarCidadesAutocomplete(string chave, string[] uf)
        {
            // ufs stays null when no states are posted or the array is empty; otherwise it is
            // their comma-joined text, e.g. "SP,RJ".
            string ufs = null;

            if (uf != null)
            {
                ufs = uf.IsNullOrEmptyCollection() ? null : String.Join(",", uf);
            }

            IEnumerable<LocalidadeDto> localidades;

            using (var proxy = new Client<IServicoLocalizacao>())
            {
                if (string.IsNullOrWhiteSpace(ufs))
                {
                    localidades = proxy.Proxy.ListarLocalidades(chave).ToList();
                }
                else
                {
                    // With states given, the localities are filtered after the service returns
                    // them, keeping those whose Classificador occurs in the joined state text.
                    localidades = proxy.Proxy.ListarLocalidades(chave).Where(c => ufs != null && ufs.Contains(c.Classificador));
                }
            }

            // Maps each locality to the chave/valor pair used by the autocomplete, with the id as
            // key and the name as value, sent as UTF-8 JSON.
            return Json(localidades.Select(s => new { chave = s.Id, valor = s.Nome }), "application/json", System.Text.Encoding.UTF8, JsonRequestBehavior.AllowGet);
        }
        
        [HttpPost]
        public ActionResult Avaliar(long? avaliacaoId, long contatoId, int nota, string comentario)
        {
            try
            {
                using (var proxy = new Client<IServicoContato>())
                {
                    // No evaluation id is sent as 0; the response carries the id of the evaluation
                    // the service stored.
                    var avaliacao = proxy.Proxy.AvaliarContato(new AvaliacaoContatoDto()
                    {
                        AvaliacaoContatoId = avaliacaoId.GetValueOrDefault(0),
                        ContatoId = contatoId,
                        Nota = nota,
                        Comentario = comentario
                    }, _usuarioId);

                    return Json(new { Result = true, Id = avaliacao.AvaliacaoContatoId });
                }
            }
            catch (FaultException<DomainFaultContract> exception)
            {
                return Json(new { Result = false, Mensagens = exception.Detail.Messages });
            }
            catch (Exception)
            {
                return Json(new { Result = false, Mensagens = new List<string> { Comum.ErroInesperadoContateAdministrador } });
            }
        }

        [HttpGet]
        public ActionResult ListarPostsContato(long contatoId, bool homeInicial)
        {
            using (var proxy = new Client<IServicoContato>())
            {
                // Loads every post of the contact with no page, type or order filter; ToArray
                // makes the list concrete so it can be tested for emptiness and passed on once.
                var posts = proxy.Proxy.CarregarPostContato(_usuarioId, contatoId, pagina: null, tipo: null, orderby: null).ToArray();

                // With no posts, null is returned, which MVC sends as an empty response instead of
                // the posts view.
                return !posts.Any() ? null : PartialView("~/Views/Contatos/ContatoPostagem.cshtml", PostagemModel.CriarModel(posts, _usuarioId, Sessao.Usuario.Administrador, homeInicial));
            }
        }

        [HttpGet]
        public JsonResult ListarProjetos(string termo)
        {
            using (var proxy = new Client<IServicoProjeto>())
            {
                return Json(proxy.Proxy.ListarProjetos(termo).Select(x => new { chave = x.Id, valor = x.Nome }), JsonRequestBehavior.AllowGet);
            }
        }

        [HttpPost]
        public JsonResult AssociarProjetos(long contatoId, long[] projetos)
        {
            try
            {
                using (var proxy = new Client<IServicoContato>())
                {
                    // Sends the full list of project ids for the contact together with the acting
                    // user.
                    proxy.Proxy.SalvarProjetosContato(contatoId, projetos, Sessao.Usuario.Id.Value);
                }

                return Json(new { Result = true });
            }
            catch (FaultException<DomainFaultContract> exception)
            {
                return Json(new { Result = false, Mensagens = exception.Detail.Messages });
            }
            catch (Exception)
            {
                return Json(new { Result = false, Mensagens = new List<string> { Comum.ErroInesperadoContateAdministrador } });
            }
        }

        [HttpGet]
        public ActionResult ObterAvaliacao(long avaliacaoId)
        {
            using (var proxy = new Client<IServicoContato>())
            {
                var avaliacao = proxy.Proxy.ObterAvaliacao(avaliacaoId);
                // Returns the evaluation object serialised as is, next to Result true.
                return Json(new { Result = true, Avaliacao = avaliacao }, JsonRequestBehavior.AllowGet);
            }
        }

        [HttpGet]
        public ActionResult ObterCategoria(int categoriaId)
        {
            using (var proxy = new Client<IServicoContato>())
            {
                var categoria = proxy.Proxy.ObterCategoria(categoriaId);
                // Only the name and id are sent; a null category from the service would throw
                // here.
                return Json(new { Nome = categoria.Nome, Id = categoria.Id }, JsonRequestBehavior.AllowGet);
            }
        }

        [HttpGet]
        public ActionResult CarregarHomeProjeto(long? projetoId = null)
        {
            // Renders the project home view without a model.
            return PartialView("~/Views/Home/HomeProjeto.cshtml");
        }


        [HttpPost]
        public JsonResult ValidarCpfCnpj(ContatoModel model)
        {
            using (var proxy = new Client<IServicoContato>())
            {
                // The posted form is converted to the domain object to obtain the CPF, CNPJ, CRECI
                // and id used in the lookups, with the contact's own id passed along each time.
                var contato = model.CriarDominio(_usuarioId);
                var nome = proxy.Proxy.ObterContatoCpfCnpj(contato.CPF, contato.CNPJ, contato.Id);
                bool IsReturnCreci = false;
                if (nome.IsNullOrEmpty())
                {
                    // When no contact matched the CPF/CNPJ, the CRECI is checked instead;
                    // IsReturnCreci is set whenever this second lookup runs, even if it also finds
                    // nothing.
                    nome = proxy.Proxy.ObterContatoCRECI(contato.CRECI, contato.Id);
                    IsReturnCreci = true;
                }
                var CpfCnpjExiste = !nome.IsNullOrEmpty();
                // A contact without an id is new, so the client is told a password is required.
                var RequerSenha = model.IdContato == null;

                return Json(new { CpfCnpjExiste, RequerSenha, Nome = nome, IsReturnCreci}, JsonRequestBehavior.AllowGet);
            }
        }

        [HttpPost]
        public ActionResult ExcluirAvaliacao(long avaliacaoId, long contatoId)
        {
            using (var proxy = new Client<IServicoContato>())
            {
                var avaliacao = proxy.Proxy.ObterAvaliacao(avaliacaoId);
                // Deletion proceeds when the evaluation is not found, belongs to the current user
                // or the user is an administrator; any other case is refused with HTTP 403 before
                // the service is called.
                if (avaliacao != null && avaliacao.UsuarioId != _usuarioId && !Sessao.Usuario.Administrador)
                    throw new System.Web.HttpException((int)System.Net.HttpStatusCode.Forbidden, "Forbidden");

                proxy.Proxy.ExcluirAvaliacao(avaliacaoId, contatoId);
                return Json(new { Result = true }, JsonRequestBehavior.AllowGet);
            }
        }

        public ActionResult Exportar(long contatoId)
        {
            bool podeExportar;
            using (var proxy = new Client<IServicoUsuario>())
            {
                // Export is allowed only when the user holds the share action on the
                // office-contact export feature in the relationship section.
                podeExportar = proxy.Proxy.UsuarioPossuiPermissao(Sessao.Usuario.Id.Value,
                    Secao.Relacionamento,
                    Funcionalidade.exportarContatoEscritorio,
                    Acao.Compartilhar);
            }

            if (!podeExportar)
                return null;

            using (var proxy = new Client<IServicoContato>())
            {
                var contatoDto = proxy.Proxy.ObterContato(contatoId, Sessao.Usuario.Id.Value);
                var contatoExportar = contatoDto.CriarDominio();
                // Builds the vCard text from the domain contact, including confidential data only
                // when the DTO allows it, and wraps its UTF-8 bytes in a memory stream that
                // FileStreamResult writes out and disposes.
                var file = new FileStreamResult(new MemoryStream(System.Text.Encoding.UTF8.GetBytes(contatoExportar.ExportarParaOutlook(contatoDto.PodeVerDadosConfidenciais))), "text/vcard");
                // The download name is built from the contact name, passed through Truncate with
                // 36 and an ellipsis and then through FormatarAcentuacao, with a .vcf extension.
                file.FileDownloadName = $"{contatoExportar.Nome.Truncate(36, "...").FormatarAcentuacao()}.vcf";

                return file;
            }
        }

        [HttpGet]
        public ActionResult SelecionarContato(long? idProjeto, string tipo)
        {
            // Opens the selection modal with the project and modal type; ListarContatosSelecionar
            // later returns TipoModal with the items.
            return PartialView("~/Views/Contatos/Modal/SelecaoContato.cshtml", new FiltroContatoModel
            {
                IdProjeto = idProjeto,
                TipoModal = tipo
            });
        }

        [HttpGet]
        public ActionResult ListarContatosSelecionar(FiltroContatoModel model)
        {
            if (model.TodosProjetos.HasValue && model.TodosProjetos.Value)
            {
                model.IdProjeto = null;
            }

            using (var proxy = new Client<IServicoContato>())
            {
                // Unlike the main list, the city and the ids list are sent as null and the flag
                // after the search term is false.
                var contatos = proxy.Proxy.ListarContatos(_usuarioId
                    , model.Pagina
                    , model.TiposContatosSelecionadas.Join(",")
                    , model.UfsSelecionados.Join(",")
                    , null
                    , model.MeusProjetos.GetValueOrNull()
                    , model.ProjetosSeguidos.GetValueOrNull()
                    , null
                    , model.Letra
                    , model.IdProjeto
                    , model.TermoBusca
                    , false
                    , null
                    , 16,
                    false);

                // The contacts are wrapped with the modal type so the item view knows which modal
                // it is filling.
                return PartialView("~/Views/Contatos/Modal/ContatoItens.cshtml", new SelecaoContatoDto
                {
                    Contatos = contatos.ToList(),
                    Tipo = model.TipoModal
                });
            }
        }

        [HttpPost]
        public ActionResult ObterLocalContato(long idContato)
        {
            using (var proxy = new Client<IServicoContato>())
            {
                // The contact DTO is rendered directly by the agenda's contact-data view, without
                // a separate view model.
                var contato = proxy.Proxy.ObterContato(idContato, Sessao.Usuario.Id.Value);
                return PartialView("~/Views/Agenda/DadosContato.cshtml", contato);
            }
        }
        
        [HttpGet]
        public ActionResult Agenda(long contatoId, long? idProjeto)
        {
            // Appointments can be created only from a project context, e.g. idProjeto null or 0
            // gives false and 7 gives true.
            var modelPagina = new ContatoAgendaModel()
            {
                PodeCriarCompromisso = idProjeto.HasValue && idProjeto != 0,
                ContatoId = contatoId,
                ProjetoId = idProjeto
            };
            
            return PartialView("~/Views/Contatos/ContatoCompromissos.cshtml", modelPagina);
        }
    }
}
