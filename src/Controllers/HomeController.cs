/*
 * Serves the home page and its asynchronous fragments: the project carousel, the weather panel,
 * the user's general-data modal with city lookup and save, address lookup by postal code, profile
 * photo upload and rendering, and contact association. Each action reads the logged-in user from
 * Sessao.Usuario, whose Id must have a value. Each action also opens a short-lived Client<T> per
 * remote service inside a using block, so it is disposed before the action returns.
 * ObterFotoPerfil builds an img tag whose src points back at CarregarFotoPerfil when the user has
 * a photo, and MergeAttributes copies the caller's attribute object onto that tag.
 */
#region Inclusões
using Lansazo.AlphaBook.Componentes;
using Lansazo.AlphaBook.Componentes.Configuration;
using Lansazo.AlphaBook.Componentes.Permissao;
using Lansazo.AlphaBook.Componentes.Repositorio;
using Lansazo.AlphaBook.Dominio;
using Lansazo.AlphaBook.Dominio.DTO;
using Lansazo.AlphaBook.Dominio.DTO.Localizacao;
using Lansazo.AlphaBook.Models.Home;
using Lansazo.AlphaBook.Servicos.Contratos;
using Lansazo.AlphaBook.Util;
using Resource.Core;
using Resource.Services;
using Resource.Services.FaultContracts;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.ServiceModel;
using System.Web;
using System.Web.Mvc;

#endregion

namespace Lansazo.AlphaBook.Controllers
{
    public class HomeController : BaseController
    {
        /// <summary>
        ///     Exibe a tela Home/Index
        /// </summary>
        /// <param name="Id">informar o Id do projeto.</param>
        /// <returns></returns>
        public ActionResult Index(long? Id, long? idProjeto = null)
        {
            // Members of the Diretoria department skip the check. For everyone else, a project the
            // service says they may not access is dropped, and the page loads as if no Id had been
            // given.
            if (Id.HasValue && Sessao.Usuario.Departamento != (int)Departamentos.Diretoria)
            {
                using (var projetoClient = new Client<IServicoProjeto>())
                {
                    if (!projetoClient.Proxy.UsuarioPermissaoProjeto(Id.Value, Sessao.Usuario.Id.Value))
                        Id = null;
                }
            }

            var model = new HomeModel();
            // Carregar receives the Id after the permission check, so a project the user may not
            // access never reaches the model.
            model.Carregar(Sessao.Usuario.Id.Value, Sessao.Usuario.Login, Id, Sessao.Usuario.Email, Sessao.Usuario.Departamento, Sessao.Usuario.Administrador);
            model.Nome = Sessao.Usuario.Nome;
            model.Sobrenome = Sessao.Usuario.Sobrenome;
            model.ProjetoId = Id;
            model.ContadorArquivosManuais = 0;


            return View(model);
        }

        /// <summary>
        ///     Exibe o carrossel de projetos filho
        /// </summary>
        /// <param name="idProjeto">parametro o Id do projeto.</param>
        /// <returns></returns>
        public ActionResult ObterProjeto(long idProjeto)
        {
            var model = new HomeModel();

            using (var proxy = new Client<IServicoProjeto>())
            {
                ProjetoDto projeto = proxy.Proxy.ObterProjeto(idProjeto, Sessao.Usuario.Id.Value);
                // Children are fetched only when the project reports it has them, which avoids a
                // second call otherwise. The carousel view always receives a one-element list.
                if (projeto.PossuiProjetosFilhos)
                    projeto.ProjetosFilhos = proxy.Proxy.ListarProjetosFilhos(projeto.Id);

                model.Projetos = new List<ProjetoDto> { projeto };
            }

            return PartialView("~/Views/Home/CarrosselProjetos.cshtml", model);
        }

        /// <summary>
        /// Cached for 3600 seconds (one hour), varying by the custom 'usuario' key.
        /// </summary>
        [HttpGet]
        [OutputCache(Duration = 3600, VaryByCustom = "usuario")]
        public ActionResult ObterClima(long? projetoId)
        {
            string cidade;

            // With a project, the permission is checked in the Portal section; without one, it is
            // checked in Controle. The feature and action are the same in both cases.
            var possuiPermissao = projetoId.HasValue ?
                Permissao.UsuarioPossuiPermissao(ViewData, Secao.Portal, Funcionalidade.Aba_Planejamento_Clima, Acao.Visualizar, null, null, null) :
                Permissao.UsuarioPossuiPermissao(ViewData, Secao.Controle, Funcionalidade.Aba_Planejamento_Clima, Acao.Visualizar, null, null, null);

            if (possuiPermissao)
            {
                using (var proxy = new Client<IServicoProjeto>())
                {
                    // The city comes from the project when projetoId is given. Otherwise it is the
                    // user's base city, falling back to the configured default city when the
                    // service returns null.
                    if (projetoId.HasValue)
                        cidade = proxy.Proxy.ObterProjeto(projetoId.Value, Sessao.Usuario.Id.Value).Cidade;
                    else
                        cidade = proxy.Proxy.ObterCidadeBaseUsuario(Sessao.Usuario.Id.Value) ?? PortalConfiguration.WeatherSettings.DefaultCity;
                }

                var climaOpenweather = new ClimaRepositorio().ObterClimaPorCidade(cidade, false);

                // The repository result is stamped with the permission flag so the Clima view can
                // tell a real forecast from the empty placeholder below.
                climaOpenweather.TemPermissao = possuiPermissao;

                return PartialView("Clima", climaOpenweather);
            }

            // Without permission, an empty Clima with TemPermissao false is rendered, and no
            // project or weather call is made.
            return PartialView("Clima", new Clima { TemPermissao = possuiPermissao });
        }

        /// <summary>
        ///     Exibe a modal de dados gerais
        /// </summary>
        /// <returns></returns>
        [HttpGet]
        public ActionResult CarregarDadosGeraisUsuario()
        {
            DadosGeraisUsuarioDto dados;

            using (var client = new Client<IServicoUsuario>())
            {
                dados = client.Proxy.ObterDadosUsuario(Sessao.Usuario.Id.Value);
            }

            // Phones are looked up only for a linked contact with a positive id. Otherwise both
            // phone fields keep whatever ObterDadosUsuario returned.
            if (dados.ContatoId != null && dados.ContatoId > 0)
            {
                using (var client = new Client<IServicoContato>())
                {
                    var telefones = client.Proxy.ListarTelefonesPorContato(dados.ContatoId.Value);

                    // Entries of type TipoTelefone.PessoaFisica fill the commercial phone. Only
                    // the first match of each type is used, and a type with no entries leaves its
                    // field unchanged.
                    var comerciais = telefones.Where(x => x.IdTipoTelefone == (int)TipoTelefone.PessoaFisica);
                    var celulares = telefones.Where(x => x.IdTipoTelefone == (int)TipoTelefone.Celular);

                    if (comerciais != null && comerciais.Count() > 0)
                    {
                        var telefone = comerciais.First();

                        dados.TelefoneComercial = telefone.Numero.ToPhoneFormat(telefone.DDD);
                    }


                    if (celulares != null && celulares.Count() > 0)
                    {
                        var telefone = celulares.First();

                        dados.TelefoneCelular = telefone.Numero.ToPhoneFormat(telefone.DDD);
                    }
                }
            }

            using (var cliente = new Client<IServicoLocalizacao>())
            {
                // The UF list is loaded whether or not a contact exists, so every call returns the
                // state list with the data.
                dados.UFs = cliente.Proxy.ListarUf();
            }

            return PartialView("~/Views/Usuario/DadosGeraisUsuario.cshtml", dados);
        }

        [HttpPost]
        public JsonResult ListarCidadesAutocomplete(string chave, string uf)
        {
            IEnumerable<LocalidadeDto> cidades;

            using (var client = new Client<IServicoLocalizacao>())
            {
                // The service searches by the typed key. The UF filter is applied here by exact
                // string comparison of Classificador with the uf argument.
                cidades = client.Proxy.ListarLocalidades(chave).Where(w => w.Classificador == uf);
            }

            // Each city becomes an object with value set to its Id and label set to its Nome.
            return Json(cidades.Select((s) => new { value = s.Id, label = s.Nome }), JsonRequestBehavior.AllowGet);
        }


        [HttpPost]
        public JsonResult SalvarDadosUsuario(DadosGeraisUsuarioDto dados)
        {
            try
            {
                int cidadeId;
                using (var cliente = new Client<IServicoLocalizacao>())
                {
                    // The city is resolved from the text in dados.Cidade; a null result gives
                    // cidadeId 0.
                    CidadeDto cidade = cliente.Proxy.ObterCidadeId(dados.Cidade);
                    cidadeId = cidade?.Id ?? 0;
                }

                // An unresolved city returns sucess true with obrigatorio false and saves nothing.
                // Callers tell the two outcomes apart only by obrigatorio.
                if (cidadeId == 0)
                    return Json(new { sucess = true, obrigatorio = false });

                // Only ids are sent: the resolved city id and the UF id posted with the form.
                var cidadeBase = new CidadeBase
                {
                    Cidade = new Dominio.Localizacao.Cidade
                    {
                        Id = cidadeId,
                        UF = new Dominio.Localizacao.UF { Id = dados.UF }
                    }
                };

                using (var cliente = new Client<IServicoUsuario>())
                {
                    cliente.Proxy.AtualizarCidadeBase(Sessao.Usuario.Id.Value, cidadeBase);
                }

                // Echoes the city id and the UFDropDown and CidadeAutocomplete texts back to the
                // caller.
                return Json(new
                {
                    sucess = true,
                    obrigatorio = true,
                    cidadeId = cidadeId,
                    ufString = dados.UFDropDown,
                    cidadeString = dados.CidadeAutocomplete
                });
            }
            catch (FaultException<DomainFaultContract> ex)
            {
                // Domain faults from either service call become sucess false with the fault's
                // messages; any other exception propagates.
                return Json(new { sucess = false, erros = ex.Detail.Messages });
            }

        }

        /// <summary>
        ///     Metodo responsavel por pesquisar endereco na ApiViaCep
        /// </summary>
        /// <param name="filtro">Cep e EnderecoDelivery</param>
        /// <returns>Endereco</returns>
        [HttpGet]
        public JsonResult ObterEndereco(EnderecoDto filtro)
        {
            var enderecoRepositorio = new EnderecoRepositorio();

            var endereco = enderecoRepositorio.ObterEndereco(filtro.noCep, filtro.noCepComplemento);



            using (var cliente = new Client<IServicoLocalizacao>())
            {
                // CidadeId is filled only when the lookup found a city name; otherwise the
                // repository result is returned as it came.
                if (!string.IsNullOrWhiteSpace(endereco.Cidade))
                {
                    endereco.CidadeId = cliente.Proxy.ObterCidade(endereco.Cidade).Id;
                }
            }


            return Json(new { retorno = endereco }, JsonRequestBehavior.AllowGet);
        }

        [HttpPost]
        public ActionResult Upload(HttpPostedFileBase file)
        {
            try
            {
                var reader = new BinaryReader(file.InputStream); // pass your stream to the reader
                // The whole upload is read into memory. The stream length is cast to int, so the
                // byte count must fit in an int.
                var data = reader.ReadBytes((int)file.InputStream.Length); // get all the bytes from the stream
                using (var client = new Client<IServicoArquivo>())
                {
                    // The photo is built with the fixed tag FOTOPERFIL and the logged user's id,
                    // then classified under the Arquivos taxonomy before it is sent.
                    var arquivo = FotoPerfil.CriarFotoPerfil(file.FileName, "FOTOPERFIL", data, Sessao.Usuario.Id.Value);
                    arquivo.ClassificacaoTaxonomia = new ClassificacaoTaxonomia { Id = (long)TaxonomiaClassificacao.ListaClassificacao.Arquivos };

                    client.Proxy.IncluirFotoPerfil(arquivo);

                    return Json(new
                    {
                        success = true,
                        usuarioId = Sessao.Usuario.Id.Value
                    }, JsonRequestBehavior.AllowGet);
                }
            }
            catch (Exception ex)
            {
                // Any failure, from reading the stream or from the service, returns success false
                // with the exception message. This action uses the key 'success', where the others
                // use 'sucess'.
                return Json(new { success = false, errorMessage = ex.Message }, JsonRequestBehavior.AllowGet);
            }
        }

        public ActionResult CarregarFotoPerfil(int usuarioId)
        {
            UsuarioDto usuario;
            using (var proxy = new Client<IServicoUsuario>())
            {
                usuario = proxy.Proxy.ObterUsuario(usuarioId, null);
            }
            using (var client = new Client<IServicoArquivo>())
            {
                // Returns null, which MVC renders as an empty response, when the user is missing
                // or has no stored stream id.
                if (usuario == null || usuario.IdStream == Guid.Empty) return null;
                var file = client.Proxy.ObterArquivosStreamMigracao(usuario.IdStream);
                // The MIME type comes from the extension of FotoPerfilOriginal, and the download
                // name is the part after its last '/'. For example, 'fotos/a.png' gives the name
                // 'a.png' and the type that GetMIMEType returns for '.png'.
                return File(file.ArquivoBytes, FileEx.GetMIMEType(Path.GetExtension(usuario.FotoPerfilOriginal)), usuario.FotoPerfilOriginal.Substring(usuario.FotoPerfilOriginal.LastIndexOf('/') + 1));
            }
        }

        public HtmlString ObterFotoPerfil(int usuarioId, object htmlAttributes = null, bool? userResponsible = null, UrlHelper urlHelper = null)
        {
            // With no attributes, the tag gets the img-foto-perfil class. Passing any object
            // replaces this default entirely.
            if (htmlAttributes == null)
                htmlAttributes = new { @class = "img-foto-perfil" };

            UsuarioDto usuario;
            using (var proxy = new Client<IServicoUsuario>())
            {
                usuario = proxy.Proxy.ObterUsuario(usuarioId, null);
            }
            // Image priority: the user's photo if FotoPerfilReferencia is set; else the
            // no-responsible image when userResponsible is explicitly false; else the generic user
            // image.
            var imageUrl = "~/Content/img/usuario.jpg";

            if (userResponsible.HasValue && !userResponsible.Value)
            {
                imageUrl = "~/Content/img/img-sem-responsavel.png";
            }

            if (usuario != null && !usuario.FotoPerfilReferencia.IsNullOrWhiteSpace())
                imageUrl = string.Format("~/Home/CarregarFotoPerfil?usuarioId={0}", usuarioId);

            var tag = new TagBuilder("img");

            // Resolves the ~ path with the caller's UrlHelper when it has a request context,
            // otherwise with this controller's Url.
            tag.MergeAttribute("src", (urlHelper?.RequestContext != null ? urlHelper : Url).Content(imageUrl));

            MergeAttributes(tag, htmlAttributes);

            return new MvcHtmlString(tag.ToString(TagRenderMode.SelfClosing));
        }

        /// <summary>
        /// Copies each public property of the object onto the tag. A property named class, in any
        /// case, is added as a CSS class. Others become attributes with underscores turned into
        /// hyphens, replacing existing values. For example, new { data_id = 5, Class = "x" } gives
        /// data-id="5" plus the class x.
        /// </summary>
        public static void MergeAttributes(TagBuilder target, object htmlAttributes)
        {
            if (htmlAttributes != null)
            {
                var type = htmlAttributes.GetType();
                PropertyInfo[] pi = type.GetProperties();
                foreach (PropertyInfo info in pi)
                {
                    if (string.Compare(info.Name, "class", StringComparison.CurrentCultureIgnoreCase) == 0)
                        target.AddCssClass(info.GetValue(htmlAttributes, null).ToString());
                    else
                        target.MergeAttribute(info.Name.Replace("_", "-"), info.GetValue(htmlAttributes, null).ToString(), true);
                }
            }
        }

        #region SEÇÃO PARA ASSOCIAR CONTATO COM USUÁRIO
        /// <summary>
        ///     Lista os contatos disponíveis para associação ao usuário logado
        /// </summary>        
        [HttpGet]
        public ActionResult ListarContatos(FiltroContatoModel model)
        {
            using (var client = new Client<IServicoContato>())
            {
                // Paged search by TermoBusca and Pagina, scoped to the logged-in user.
                var contatos = client.Proxy.ListarTodosContatos(Sessao.Usuario.Id.Value, model.TermoBusca, model.Pagina);
                return PartialView("~/Views/Usuario/Modal/ItemContato.cshtml", contatos);
            }
        }

        /// <summary>
        ///     Carrega a modal com os contatos lincados ao usuario logado
        /// </summary>        
        public ActionResult ModalAssociarContato()
        {
            return PartialView("~/Views/Usuario/Modal/ModalContatos.cshtml");
        }

        /// <summary>
        ///     Faz a associacao do contato com o usuario logado
        /// </summary>        
        [HttpPost]
        public ActionResult AssociarContato(long? contatoId)
        {
            try
            {
                // A missing contatoId is reported in the same shape as a domain fault, with the
                // DeveSerSelecionado message formatted with 'Contato'.
                if (!contatoId.HasValue)
                    return Json(new { sucess = false, erros = new List<string> { string.Format(Dominio.Mensagens.Comum.DeveSerSelecionado, "Contato") } });

                using (var client = new Client<IServicoUsuario>())
                {
                    client.Proxy.AssociarUsuarioContato(Sessao.Usuario.Id.Value, contatoId.Value);

                    return Json(new { sucess = true });
                }
            }
            catch (FaultException<DomainFaultContract> ex)
            {
                return Json(new { sucess = false, erros = ex.Detail.Messages });
            }
        }
        #endregion
    }
}
