/*
 * Serves the agenda screens. The GET actions render partial views for editing, the page shell and
 * filtered appointment lists, and the POST actions take over, delete or save an appointment and
 * return JSON. Each action opens short-lived service clients inside using blocks and reads the
 * current user from Sessao. Several actions read the stored appointment first and then look up its
 * project's responsible. Changes are allowed only to the appointment's responsible or the
 * project's responsible. Failures in the JSON actions come back as a Status false object carrying
 * Mensagens instead of an error page.
 */
using Lansazo.AlphaBook.Componentes;
using Lansazo.AlphaBook.Dominio;
using Lansazo.AlphaBook.Dominio.DTO;
using Lansazo.AlphaBook.Dominio.DTO.Projeto;
using Lansazo.AlphaBook.Dominio.Localizacao;
using Lansazo.AlphaBook.Dominio.Mensagens;
using Lansazo.AlphaBook.Models.Home;
using Lansazo.AlphaBook.Servicos.Contratos;
using Resource.Services;
using Resource.Services.FaultContracts;
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.Web.Mvc;

namespace Lansazo.AlphaBook.Controllers

{
    public class AgendaController : BaseController
    {
        [HttpGet]
        public ActionResult EditarCompromisso(int? compromissoId = null, int? usuarioId = null, long? projetoId = null, long? statusProjetoId = null, bool? contato = false)
        {
            // No appointment id means add mode, which returns early with a blank model carrying
            // only the optional project, project status and contact flag. ViewBag.ListaUf is
            // filled only on the edit path below.
            if (compromissoId == null)
            {
                var model = new AgendaModel();

                if (projetoId.HasValue)
                {
                    model.ProjetoId = projetoId.Value;
                }

                if (statusProjetoId.HasValue)
                {
                    model.StatusProjetoId = statusProjetoId.Value;
                }

                model.Contato = contato.Value;

                ViewBag.TipoOperacao = "Adicionar compromisso";

                return PartialView("~/Views/Agenda/EditarCompromisso.cshtml", model);
            }

            ViewBag.TipoOperacao = "Editar compromisso";

            // When no viewing user is given, the model is built from the current session user's
            // point of view.
            if (usuarioId == null)
            {
                usuarioId = Sessao.Usuario.Id.Value;
            }

            CompromissoDto compromisso;

            using (var client = new Client<IServicoAgenda>())
            {
                // The stored appointment must be loaded first, because its ProjetoId drives the
                // project lookup that supplies the project's responsible.
                compromisso = client.Proxy.ObterCompromisso(compromissoId.Value);
            }

            DadosProjetoDTO projetoDTO;
            using (var client = new Client<IServicoProjeto>())
            {
                projetoDTO = client.Proxy.ObterDadosProjeto(compromisso.ProjetoId, Sessao.Usuario.Id.Value);
            }

            //comboboxes
            using (var client = new Client<IServicoLocalizacao>())
            {
                // Each state from the location service becomes a dropdown item whose text is the
                // name and whose value is the id.
                var ufs = client.Proxy.ListarUf().Select(t =>
                {
                    return new SelectListItem() { Text = t.Nome, Value = t.Id };
                });

                ViewBag.ListaUf = ufs;
            }

            // Combines the appointment with the viewing user, the project's responsible and the
            // session user, so the view can tell who is editing.
            var agendaModel = AgendaModel.PreencherModel(compromisso, usuarioId.Value, projetoDTO.ResponsavelId, Sessao.Usuario.Id.Value);

            return PartialView("~/Views/Agenda/EditarCompromisso.cshtml", agendaModel);
        }

        /// <summary>
        /// Renders the agenda shell. A positive project id preloads that project's name, city and
        /// state into the model, while null, zero or negative ids leave it blank.
        /// </summary>
        public ActionResult Agenda(bool podeCriarCompromisso = false, long? idProjeto = null)
        {
            var model = new AgendaModel();
            if (idProjeto != null && idProjeto > 0)
            {
                using (var client = new Client<IServicoProjeto>())
                {
                    var projeto = client.Proxy.ObterProjeto(idProjeto.Value, Sessao.Usuario.Id.Value);

                    model.ProjetoId = idProjeto.Value;
                    model.NomeProjeto = projeto.Nome;
                    model.Cidade = projeto.Cidade;
                    model.Uf = projeto.UfId;
                }
            }

            // Tells the view whether to offer creating appointments; it is taken from the caller
            // and not checked here.
            ViewBag.PodeCriarCompromisso = podeCriarCompromisso;

            return PartialView("~/Views/Agenda/Index.cshtml", model);
        }

        [HttpGet]
        public ActionResult ListarCompromissos(int ordenacao,
                                               int tipo,
                                               int pagina,
                                               bool homeProjeto,
                                               int tamanhoPagina,
                                               long? idProjeto,
                                               string[] status = null,
                                               string dataInicio = null,
                                               string dataFim = null,
                                               string texto = null,
                                               TipoInterface tipoInterface = TipoInterface.Tela,
                                               long? idContato = null,
                                               string idsCompromissos = null)
        {
            try
            {
                DateTime? inicio = null;
                DateTime? fim = null;
                string statusSelecionado = null;

                // Status filters are joined with commas, so ["1","3"] becomes "1,3" and an empty
                // array becomes null.
                if (status != null)
                    statusSelecionado = status.IsNullOrEmptyCollection() ? null : string.Join(",", status);

                // Whitespace results also collapse to null, so a single empty value such as [""]
                // sends no status filter.
                statusSelecionado = statusSelecionado.IsNullOrWhiteSpace() ? null : statusSelecionado;

                // Date strings that are blank or fail validation are ignored, which leaves that
                // end of the date range open.
                if (!string.IsNullOrWhiteSpace(dataInicio) && dataInicio.IsValidDateTime())
                {
                    inicio = dataInicio.ToDateTime();
                }

                if (!string.IsNullOrWhiteSpace(dataFim) && dataFim.IsValidDateTime())
                {
                    fim = dataFim.ToDateTime();
                }

                // Blank id lists are normalised to null so the service gets no id filter.
                if (string.IsNullOrWhiteSpace(idsCompromissos))
                {
                    idsCompromissos = null;
                }

                using (var client = new Client<IServicoAgenda>())
                {
                    // On the project home view the user id is sent as null; otherwise the list is
                    // requested for the current session user.
                    IEnumerable<CompromissoDto> compromissos = client.Proxy.ListarCompromissos(
                        ordenacao, tipo, pagina, homeProjeto ? null : Sessao.Usuario.Id, idProjeto, tamanhoPagina,
                        statusSelecionado, inicio, fim, texto, idContato, idsCompromissos);

                    // Tela uses the agenda list view and Contato the contact view. Any other
                    // interface uses the tile view with only items whose StatusDescricao matches
                    // "agendado" case-insensitively, while a null or empty list is passed through
                    // as is.
                    if (tipoInterface == TipoInterface.Tela)
                        return PartialView("~/Views/Agenda/AgendaItens.cshtml", AgendaModel.PreencherModel(compromissos, Sessao.Usuario.Id.Value, homeProjeto));
                    else
                    if (tipoInterface == TipoInterface.Contato)
                        return PartialView("~/Views/Contatos/ContatoCompromissosItens.cshtml", AgendaModel.PreencherModel(compromissos, Sessao.Usuario.Id.Value, homeProjeto));
                    else
                        return PartialView("~/Views/Agenda/AgendaItensTile.cshtml", compromissos.IsNullOrEmptyCollection() ? compromissos : compromissos.Where(x => x.StatusDescricao.ToLower() == "agendado"));
                }
            }
            catch (Exception ex)
            {
                // Because this is a GET action, the JSON error needs AllowGet to be returned.
                return Json(new { Status = false, Mensagens = ex.Message }, JsonRequestBehavior.AllowGet);
            }
        }

        #region Ações

        /// <summary>
        /// Moves the appointment from its current responsible to the session user. It then emails
        /// both users when the takeover email is active.
        /// </summary>
        [HttpPost]
        public ActionResult AssumirCompromisso(int idCompromisso)
        {
            try
            {
                UsuarioDto responsavel, usuario;
                CompromissoDto compromissoDto;

                string nomeEmpreendimento = String.Empty;
                string nomeProprietario = String.Empty;

                using (var client = new Client<IServicoAgenda>())
                {
                    compromissoDto = client.Proxy.ObterCompromisso(idCompromisso);
                }

                using (var client = new Client<IServicoUsuario>())
                {
                    // Both users are loaded in full because their ids, emails and full names are
                    // needed for the service call and the email text.
                    responsavel = client.Proxy.ObterUsuario(compromissoDto.ResponsavelId, null);
                    usuario = client.Proxy.ObterUsuario(Sessao.Usuario.Id.Value, null);
                }

                // A user cannot take over an appointment they already hold; the domain message is
                // returned and nothing is changed.
                if (responsavel.Id == usuario.Id)
                {
                    return Json(new { Status = false, Mensagens = Dominio.Mensagens.Agenda.ProprioResponsavel });
                }

                using (var client = new Client<IServicoAgenda>())
                {
                    // The domain object is built with the previous responsible's id and email,
                    // while the new holder's id and email go as separate arguments.
                    var compromisso = AgendaModel.PreencherModel(compromissoDto, compromissoDto.ResponsavelId).CriaDominio(responsavel.Id, responsavel.Email);
                    client.Proxy.AssumirCompromisso(compromisso, usuario.Id, usuario.Email);
                }

                using (var client = new Client<IServicoProjeto>())
                {
                    // The project name is loaded only to fill the email text.
                    nomeEmpreendimento = client.Proxy.ObterProjeto(compromissoDto.ProjetoId, Sessao.Usuario.Id.Value).Nome;
                }

                using (var client = new Client<IServicoEmail>())
                {
                    // Looks up the email settings for this appointment and project, passing the
                    // previous and new responsible ids.
                    var email = client.Proxy.ObterInformacoesEmail(5, compromissoDto.ProjetoId, Sessao.Usuario.Id.Value, null, compromissoDto.Id, responsavel.Id, usuario.Id, null);

                    if (email.Ativo)
                    {
                        // The template's placeholders are filled in order with nomeProprietario,
                        // the project name, the previous responsible's full name and the new
                        // holder's full name.
                        string descricao = string.Format(email.Descricao, nomeProprietario, nomeEmpreendimento, responsavel.NomeCompleto, usuario.NomeCompleto);

                        //Envia o e-mail para quem está sendo cedido o compromisso
                        client.Proxy.SalvarEmail(responsavel.Email, email.Assunto, descricao);

                        //Envia o e-mail para o proprietario requisitando o compromisso
                        client.Proxy.SalvarEmail(usuario.Email, email.Assunto, descricao);
                    }
                }
            }
            catch (FaultException<DomainFaultContract> ex)
            {
                // Domain faults carry a list of messages in Detail. This catch must stay before
                // the plain FaultException catch, which it derives from.
                return Json(new { Status = false, Mensagens = ex.Detail.Messages });
            }
            catch (FaultException ex)
            {
                return Json(new { Status = false, Mensagens = ex.Message });
            }
            catch (InvalidOperationException ex)
            {
                return Json(new { Status = false, Mensagens = ex.Message });
            }
            catch (Exception ex)
            {
                return Json(new { Status = false, Mensagens = ex.Message });
            }

            // Status true is reached only when every service call above completed without
            // throwing.
            return Json(new { Status = true });
        }

        /// <summary>
        /// Deletes an appointment, removes its notification and, when enabled, emails the session
        /// user.
        /// </summary>
        [HttpPost]
        public ActionResult ExcluirCompromisso(int idCompromisso)
        {
            try
            {
                int? idResponsavel;
                int idUsuario = Sessao.Usuario.Id.Value;

                CompromissoDto compromissoDto;

                using (var client = new Client<IServicoAgenda>())
                {
                    compromissoDto = client.Proxy.ObterCompromisso(idCompromisso);
                }

                using (var client = new Client<IServicoProjeto>())
                {
                    idResponsavel = client.Proxy.ObterIdResponsavelProjeto(compromissoDto.ProjetoId);
                }

                // A project without a responsible becomes 0. That value cannot match a real user
                // id in the check below, and it makes the .Value call further down safe.
                idResponsavel = idResponsavel.HasValue ? idResponsavel.Value : 0;

                using (var client = new Client<IServicoAgenda>())
                {
                    // Only the appointment's responsible or the project's responsible may delete;
                    // anyone else gets the error message and nothing is removed.
                    if (idUsuario != compromissoDto.ResponsavelId && idUsuario != idResponsavel)
                    {
                        return Json(new { Status = false, Mensagens = Dominio.Mensagens.Agenda.ErroExclusao });
                    }

                    var compromisso = AgendaModel.PreencherModel(compromissoDto, compromissoDto.ResponsavelId).CriaDominio(Sessao.Usuario.Id.Value, Sessao.Usuario.Email);
                    // Domain validation runs before the service calls, so a rule violation throws
                    // and is turned into JSON by the catches before anything is deleted.
                    compromisso.ValidarExclusao(compromisso, Sessao.Usuario.Id.Value, idResponsavel.Value);
                    client.Proxy.ExcluirCompromisso(idCompromisso, Sessao.Usuario.Email);
                    // The notification is removed after the appointment so no reminder outlives
                    // it.
                    client.Proxy.ExcluirNotificacao(compromisso);
                }

                using (var client = new Client<IServicoEmail>())
                {
                    // The email for this deletion is sent only to the session user, using the
                    // template text unformatted.
                    var email = client.Proxy.ObterInformacoesEmail(9, compromissoDto.ProjetoId, Sessao.Usuario.Id.Value, null, compromissoDto.Id, null, null, null);

                    if (email.Ativo)
                    {
                        client.Proxy.SalvarEmail(Sessao.Usuario.Email, email.Assunto, email.Descricao);
                    }
                }
            }
            catch (FaultException<DomainFaultContract> ex)
            {
                return Json(new { Status = false, Mensagens = ex.Detail.Messages });
            }
            catch (FaultException ex)
            {
                return Json(new { Status = false, Mensagens = ex.Message });
            }
            catch (InvalidOperationException ex)
            {
                return Json(new { Status = false, Mensagens = ex.Message });
            }
            catch (Exception ex)
            {
                return Json(new { Status = false, Mensagens = ex.Message });
            }

            return Json(new { Status = true });
        }

        /// <summary>
        /// Creates the appointment when Id is 0 or less; otherwise it updates it. It then syncs the
        /// reminder notification with the saved state.
        /// </summary>
        [HttpPost]
        public ActionResult SalvarCompromisso(AgendaModel agenda)
        {
            try
            {
                int? idResponsavel;
                int idUsuario;

                using (var client = new Client<IServicoProjeto>())
                {
                    idResponsavel = client.Proxy.ObterIdResponsavelProjeto(agenda.ProjetoId);
                    idUsuario = Sessao.Usuario.Id.Value;

                    // Only existing appointments are permission-checked, and new ones skip
                    // straight to saving.
                    if (agenda.Id > 0)
                    {
                        CompromissoDto compromissoAtual;

                        using (var clientAgenda = new Client<IServicoAgenda>())
                        {
                            compromissoAtual = clientAgenda.Proxy.ObterCompromisso(agenda.Id);
                        }

                        // The project responsible is recomputed from the stored appointment's
                        // project, so a ProjetoId changed in the form cannot grant access.
                        idResponsavel = client.Proxy.ObterIdResponsavelProjeto(compromissoAtual.ProjetoId);

                        if (idUsuario != compromissoAtual.ResponsavelId && idUsuario != idResponsavel)
                        {
                            return Json(new { Status = false, Mensagens = Dominio.Mensagens.Agenda.UsuarioNaoPodeAlterarCompromisso });
                        }
                    }
                }

                // A linked contact overrides every address field on the form with the contact's
                // stored address.
                if (agenda.ContatoId != null)
                {
                    using (var client = new Client<IServicoContato>())
                    {
                        var contato = client.Proxy.ObterContato(agenda.ContatoId.Value, Sessao.Usuario.Id.Value);
                        agenda.Cep = contato.CEP;
                        agenda.Logradouro = contato.Endereco;
                        // A missing contact number stays null instead of becoming 0.
                        agenda.Numero = contato.Numero != null ? (int)contato.Numero : (int?)null;
                        agenda.Complemento = contato.Complemento;
                        agenda.Bairro = contato.Bairro;
                        agenda.CidadeId = contato.CidadeId;
                        agenda.Cidade = contato.Cidade;
                        agenda.Uf = contato.Estado;
                    }
                }

                using (var client = new Client<IServicoAgenda>())
                {
                    // The domain object is stamped with the session user's id and email.
                    var compromisso = agenda.CriaDominio(Sessao.Usuario.Id.Value, Sessao.Usuario.Email);
                    int idRetorno;

                    //ID retornado, pois  na inclusão direta Id == 0.
                    using (var proxy = new Lansazo.AlphaBook.ServicoAgendaTeste.ServicoAgendaClient("BasicHttpBinding_IServicoAgenda"))
                        idRetorno = proxy.SalvarCompromisso(compromisso, Sessao.Usuario.Departamento, agenda.ProjetoId, agenda.StatusProjetoId);

                    // The notification calls below need the real id, and on a first save the
                    // form's id is 0.
                    compromisso.Id = idRetorno;

                    // A concluded appointment or one with no reminder has its notification
                    // removed, and any other reminder is inserted or updated.
                    if (compromisso.Concluido)
                    {
                        client.Proxy.ExcluirNotificacao(compromisso);
                    }
                    else
                    {
                        if (compromisso.Lembrete != Lembrete.SEM)
                        {
                            client.Proxy.InserirOuAtualizarNotificacao(compromisso);
                        }
                        else
                        {
                            client.Proxy.ExcluirNotificacao(compromisso);
                        }
                    }
                }
            }
            catch (FaultException<DomainFaultContract> ex)
            {
                return Json(new { Status = false, Mensagens = ex.Detail.Messages });
            }
            catch (Exception ex)
            {
                // The inner exception's message is preferred when present, and it is wrapped in an
                // array to match the list shape of domain fault messages.
                return Json(new { Status = false, Mensagens = new[] { (ex.InnerException ?? ex).Message } });
            }

            // EhContato echoes the form's contact flag back to the caller alongside the success
            // status.
            return Json(new { Status = true, EhContato = agenda.Contato });
        }

        #endregion Ações

        /// <summary>
        /// Renders the contact details partial for the contact chosen on the appointment form,
        /// loaded as the session user.
        /// </summary>
        [HttpGet]
        public ActionResult ObterContatoCompromisso(int idContato)
        {
            using (var client = new Client<IServicoContato>())
            {
                ContatoDto model = client.Proxy.ObterContato(idContato, Sessao.Usuario.Id.Value);

                return PartialView("~/Views/Agenda/DadosContato.cshtml", model);
            }
        }

        [HttpGet]
        public JsonResult ListarConvidados(string tag)
        {
            using (var client = new Client<IServicoAgenda>())
            {
                // Each guest matching the tag becomes a Valor/Texto pair with the text "Nome
                // Sobrenome", and AllowGet lets this GET action return JSON.
                return Json(client.Proxy.ListarConvidados(tag).Select(x => new { Valor = x.Id, Texto = string.Format("{0} {1}", x.Nome, x.Sobrenome) }), JsonRequestBehavior.AllowGet);
            }
        }
    }
}
