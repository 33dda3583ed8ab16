/*
 * Moves files between the browser and a remote file service reached through
 * Client<IServicoArquivo>, and creates or cancels timeline posts through IServicoTimeline. The
 * download actions find a stream id, either the Guid they are given or one looked up from a
 * storage reference, and return the bytes with a MIME type taken from the name's extension. The
 * upload actions read the posted file into memory and build an Arquivo with CriarNovoArquivo,
 * using either a project library folder or the fixed "TEMPLATES" folder. They attach
 * classification and post ids, then send the file as a new attachment or as a new version. On
 * service faults several actions cancel the post they were tied to, and every JSON reply carries a
 * Sucesso flag, with Erros on failure. RenderizarFotosPost builds an HTML thumbnail strip whose
 * image URLs point back to CarregarFotoPost.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http.Headers;
using System.Text.RegularExpressions;
using System.Web;
using System.Web.Mvc;
using Lansazo.AlphaBook.Dominio;
using Lansazo.AlphaBook.Dominio.DTO;
using Lansazo.AlphaBook.Dominio.DTO.Projeto;
using Lansazo.AlphaBook.Dominio.Mensagens;
using Lansazo.AlphaBook.Models.Home;
using Lansazo.AlphaBook.Servicos.Contratos;
using Resource.Core;
using Resource.Services;
using Resource.Services.FaultContracts;

namespace Lansazo.AlphaBook.Controllers
{
    /// <summary>
    /// Each action opens its own service client in a using block, so actions share no state except
    /// the session user read through Sessao.
    /// </summary>
    public class ArquivoController : BaseController
    {
        /// <summary>
        /// Returns the stored bytes for a file, identified either by idimagem or, when that is
        /// Guid.Empty, by the storage reference.
        /// </summary>
        [HttpGet]
        public ActionResult DownloadArquivo(String referencia, String nome, Guid idimagem)
        {
            using (var client = new Client<IServicoArquivo>())
            {
                // A reference containing "vti" is narrowed to the path that starts at a
                // /TEMPLATES, /PRJ or /MaterialTreinamento segment, with optional digits after it.
                // For example, "site/_vti_x/PRJ12/Docs/a.pdf" becomes "/PRJ12/Docs/a.pdf". The
                // match stops at the first character outside letters, digits, '.', '/', '_' and
                // '-'.
                if (referencia.Contains("vti"))
                {
                    Regex rgx = new Regex(@"/(TEMPLATES|PRJ|MaterialTreinamento)[0-9]*/[A-Za-z0-9./_-]*");

                    Match match = rgx.Match(referencia);
                    if (match.Success)
                    {
                        // When nothing matches, the reference is passed on unchanged.
                        referencia = match.Value;
                    }
                }
                var idStreamDaImagem = idimagem;
                // A non-empty idimagem always wins. The service lookup by reference runs only when
                // idimagem is Guid.Empty and the reference is not blank.
                idStreamDaImagem = idStreamDaImagem == Guid.Empty && !referencia.IsNullOrWhiteSpace() ? client.Proxy.ObterIdStremDeArquivosMigracao(referencia) : idStreamDaImagem;
                ImageStreamFileMigracaoDto imagemStreamMigracao = null;
                if (idStreamDaImagem != Guid.Empty)
                {
                    imagemStreamMigracao = client.Proxy.ObterArquivosStreamMigracao(idStreamDaImagem);
                }
                else
                {
                    // No stream id could be found, so the action yields a null result, which MVC
                    // sends as an empty response.
                    return null;
                }
                // The download name is the part of nome after its last '/'. If there is no '/',
                // LastIndexOf gives -1 and Substring(0) keeps the whole name, so "Docs/a.pdf"
                // gives "a.pdf" and "a.pdf" stays as it is.
                return File(imagemStreamMigracao.ArquivoBytes, FileEx.GetMIMEType(Path.GetExtension(nome)), nome.Substring(nome.LastIndexOf('/') + 1));
            }
        }

        /// <summary>
        /// Attaches an uploaded file to a post inside the project's library folder, always
        /// classified under the Arquivos entry of the classification list.
        /// </summary>
        [HttpPost]
        public ActionResult Upload(HttpPostedFileBase file, long projetoId, long postagemId)
        {
            try
            {
                var binaryReader = new BinaryReader(file.InputStream);
                // The whole upload is buffered into one byte array whose size is the stream
                // length.
                byte[] streamFile = binaryReader.ReadBytes((Int32)file.InputStream.Length);

                using (var client = new Client<IServicoArquivo>())
                {
                    // The folder name comes from NomeBiblioteca of a DadosProjeto that carries
                    // only the project id.
                    var projeto = new DadosProjeto { Id = projetoId };
                    var newArquivo = Arquivo.CriarNovoArquivo(file.FileName, projeto.NomeBiblioteca, streamFile, Sessao.Usuario.Id.Value);
                    newArquivo.ClassificacaoTaxonomia = new ClassificacaoTaxonomia { Id = (long)TaxonomiaClassificacao.ListaClassificacao.Arquivos };
                    newArquivo.Post = new Postagem { Id = postagemId };
                    client.Proxy.IncluirAnexo(newArquivo);
                }
            }
            catch (System.ServiceModel.FaultException<Resource.Services.FaultContracts.DomainFaultContract> exc)
            {
                // A domain fault undoes the whole creation: the post is cancelled, then the
                // terreno and the project are deleted, in that order. Only DomainFaultContract
                // faults are caught here; any other exception propagates.
                using (var clientTimeline = new Client<IServicoTimeline>())
                {
                    clientTimeline.Proxy.CancelarPostagem(postagemId);
                }
                using (var clientProjeto = new Client<IServicoProjeto>())
                {
                    clientProjeto.Proxy.ExcluirTerreno(projetoId);
                    clientProjeto.Proxy.ExcluirProjeto(projetoId);
                }
                // Erros is the full list of fault detail messages here, whereas UploadAnexo
                // returns only the first one.
                return Json(new { Sucesso = false, Erros = exc.Detail.Messages });
            }
            return Json(new { Sucesso = true });
        }

        /// <summary>
        /// Works like Upload, but the classification comes from the caller, and a failure cancels
        /// only the post while the project is kept.
        /// </summary>
        [HttpPost]
        public ActionResult UploadAnexo(HttpPostedFileBase file, long postagemId, long projetoId, long classificacaoTaxonomiaId)
        {
            try
            {
                var binaryReader = new BinaryReader(file.InputStream);
                byte[] streamFile = binaryReader.ReadBytes((Int32)file.InputStream.Length);
                using (var client = new Client<IServicoArquivo>())
                {
                    String pastaTaxonomia = new DadosProjeto { Id = projetoId }.NomeBiblioteca;
                    Arquivo newArquivo = Arquivo.CriarNovoArquivo(file.FileName, pastaTaxonomia, streamFile, Sessao.Usuario.Id.Value);
                    newArquivo.ClassificacaoTaxonomia = new ClassificacaoTaxonomia { Id = classificacaoTaxonomiaId };
                    newArquivo.Post = new Postagem { Id = postagemId };
                    client.Proxy.IncluirAnexo(newArquivo);
                }
            }
            catch (System.ServiceModel.FaultException<Resource.Services.FaultContracts.DomainFaultContract> ex)
            {
                using (var clientTimeline = new Client<IServicoTimeline>())
                {
                    clientTimeline.Proxy.CancelarPostagem(postagemId);
                }

                // A fault whose message contains "Domain" reports the first of its detail
                // messages. Any other fault reports its raw Message text.
                if (ex.Message.Contains("Domain"))
                {
                    return Json(new { Sucesso = false, Erros = ex.Detail.Messages.ToList()[0] });
                }
                else
                {
                    return Json(new { Sucesso = false, Erros = ex.Message });
                }
            }
            catch (Exception)
            {
                // Any other exception also cancels the post, and the caller gets the generic
                // administrator error.
                using (var clientTimeline = new Client<IServicoTimeline>())
                {
                    clientTimeline.Proxy.CancelarPostagem(postagemId);
                }

                return Json(new { Sucesso = false, Erros = Comum.ErroInesperadoContateAdministrador });
            }
            return Json(new { Sucesso = true });
        }

        /// <summary>
        /// Has two modes. When somenteArquivo is false, it stores a new version of the existing
        /// file arquivoId after an extension check. When it is true, it stores a new template with
        /// no post after the required-field checks. Both modes write to the "TEMPLATES" folder.
        /// </summary>
        [HttpPost]
        public ActionResult UploadVersaoArquivoTemplate(HttpPostedFileBase file, long arquivoId, long taxonomiaId, long classificacaoTaxonomiaId, String nomeOriginal, String observacao, bool somenteArquivo)
        {
            try
            {
                if (!somenteArquivo)
                {
                    var fileOriginal = new FileInfo(nomeOriginal);
                    var fileNovo = new FileInfo(file.FileName);

                    // Extensions are compared after ToLower, so "Modelo.DOCX" against "novo.docx"
                    // passes, while ".doc" against ".docx" is rejected. FileInfo only parses the
                    // names here and does not touch the disk.
                    if (fileOriginal.Extension.ToLower() != fileNovo.Extension.ToLower())
                    {
                        return Json(new { Sucesso = false, Erros = Documentos.ArquivoDeveTerMesmaExtensao });
                    }
                    var binaryReader = new BinaryReader(file.InputStream);
                    byte[] streamFile = binaryReader.ReadBytes((Int32)file.InputStream.Length);
                    using (var client = new Client<IServicoArquivo>())
                    {
                        String pastaTaxonomia = "TEMPLATES";
                        var newArquivo = Arquivo.CriarNovoArquivo(file.FileName, pastaTaxonomia, streamFile, Sessao.Usuario.Id.Value);
                        newArquivo.ClassificacaoTaxonomia = new ClassificacaoTaxonomia { Id = classificacaoTaxonomiaId };
                        // Setting Id to the existing arquivoId is what ties this upload to that
                        // file as a version in IncluirVersaoAnexo.
                        newArquivo.Id = arquivoId;
                        newArquivo.Observacao = observacao;

                        client.Proxy.IncluirVersaoAnexo(newArquivo);
                    }
                }
                else
                {
                    // Checks run in the order file, taxonomy, classification, and only the first
                    // failure is returned. A value of zero counts as not filled in.
                    if (file == null)
                    {
                        return Json(new { Sucesso = false, Erros = String.Format(Comum.DeveSerPreenchido, "Arquivo") });
                    }
                    else if (taxonomiaId == 0)
                    {
                        return Json(new { Sucesso = false, Erros = String.Format(Comum.DeveSerPreenchida, "Taxonomia") });
                    }
                    else if (classificacaoTaxonomiaId == 0)
                    {
                        return Json(new { Sucesso = false, Erros = String.Format(Comum.DeveSerPreenchida, "Classificação") });
                    }
                    var binaryReader = new BinaryReader(file.InputStream);
                    byte[] streamFile = binaryReader.ReadBytes((Int32)file.InputStream.Length);
                    using (var client = new Client<IServicoArquivo>())
                    {
                        String pastaTaxonomia = "TEMPLATES";
                        var newArquivo = Arquivo.CriarNovoArquivo(file.FileName, pastaTaxonomia, streamFile, Sessao.Usuario.Id.Value);
                        newArquivo.ClassificacaoTaxonomia = new ClassificacaoTaxonomia { Id = classificacaoTaxonomiaId };
                        // A post with a null Id leaves the template unattached to any timeline
                        // post.
                        newArquivo.Post = new Postagem { Id = null };
                        newArquivo.Observacao = observacao;
                        client.Proxy.IncluirAnexo(newArquivo);
                    }
                }
            }
            catch (System.ServiceModel.FaultException<Resource.Services.FaultContracts.DomainFaultContract> ex)
            {
                // This action has no post, so nothing is cancelled. Exceptions other than domain
                // faults propagate to the caller.
                if (ex.Message.Contains("Domain"))
                {
                    return Json(new { Sucesso = false, Erros = ex.Detail.Messages.ToList()[0] });
                }
                else
                {
                    return Json(new { Sucesso = false, Erros = ex.Message });
                }
            }
            return Json(new { Sucesso = true });
        }

        /// <summary>
        /// Does the same as the somenteArquivo branch of UploadVersaoArquivoTemplate, without an
        /// observation. On a domain fault it always returns the raw Message.
        /// </summary>
        [HttpPost]
        public ActionResult UploadArquivo(HttpPostedFileBase file, long taxonomiaId, long classificacaoTaxonomiaId)
        {
            try
            {
                if (file == null)
                {
                    return Json(new { Sucesso = false, Erros = String.Format(Comum.DeveSerPreenchido, "Arquivo") });
                }
                else if (taxonomiaId == 0)
                {
                    return Json(new { Sucesso = false, Erros = String.Format(Comum.DeveSerPreenchida, "Taxonomia") });
                }
                else if (classificacaoTaxonomiaId == 0)
                {
                    return Json(new { Sucesso = false, Erros = String.Format(Comum.DeveSerPreenchida, "Classificação") });
                }
                var binaryReader = new BinaryReader(file.InputStream);
                byte[] streamFile = binaryReader.ReadBytes((Int32)file.InputStream.Length);
                using (var client = new Client<IServicoArquivo>())
                {
                    String pastaTaxonomia = "TEMPLATES";
                    var newArquivo = Arquivo.CriarNovoArquivo(file.FileName, pastaTaxonomia, streamFile, Sessao.Usuario.Id.Value);
                    newArquivo.ClassificacaoTaxonomia = new ClassificacaoTaxonomia { Id = classificacaoTaxonomiaId };
                    newArquivo.Post = new Postagem { Id = null };
                    client.Proxy.IncluirAnexo(newArquivo);
                }
            }
            catch (System.ServiceModel.FaultException<Resource.Services.FaultContracts.DomainFaultContract> ex)
            {
                return Json(new { Sucesso = false, Erros = ex.Message });
            }
            return Json(new { Sucesso = true });
        }

        /// <summary>
        /// Reports Sucesso = false with Existe = true and the found file when a file with this name
        /// and classification exists. A null result or an IdArquivo of 0 or below counts as absent
        /// and gives Sucesso = true.
        /// </summary>
        [HttpPost]
        public ActionResult VerificarTemplateExistente(String nome, long classificacaoTaxonomiaId)
        {
            using (var client = new Client<IServicoArquivo>())
            {
                ArquivoDto arquivo = client.Proxy.ObterDadosArquivo(nome, classificacaoTaxonomiaId);
                if (arquivo != null && arquivo.IdArquivo > 0)
                {
                    return Json(new { Sucesso = false, Existe = true, Arquivo = arquivo });
                }
            }
            return Json(new { Sucesso = true });
        }


        /// <summary>
        /// Publishes a new timeline post that announces the new version, stores the file version
        /// linked to that new post, and then calls AtualizarVersaoPostagemArquivo with the original
        /// postagemId.
        /// </summary>
        [HttpPost]
        public ActionResult UploadVersaoDocumento(HttpPostedFileBase file, long arquivoId, long postagemId, long projetoId, long classificacaoTaxonomiaId, String nomeOriginal, String observacao)
        {
            // Declared outside the try so both catch blocks can cancel the new post. It stays 0 if
            // the failure happens before PostarVersao returns, and in that case CancelarPostagem
            // receives 0.
            long idTimeline = 0;
            try
            {
                var fileOriginal = new FileInfo(nomeOriginal);
                var fileNovo = new FileInfo(file.FileName);

                if (fileOriginal.Extension.ToLower() != fileNovo.Extension.ToLower())
                {
                    return Json(new { Sucesso = false, Erros = Documentos.ArquivoDeveTerMesmaExtensao });
                }

                var binaryReader = new BinaryReader(file.InputStream);
                byte[] streamFile = binaryReader.ReadBytes((Int32)file.InputStream.Length);

                //Incluir novo post Doc Atualizado
                PostagemDto post;
                IEnumerable<ProjetoDto> projetos;
                using (var client = new Client<IServicoTimeline>())
                {
                    post = client.Proxy.ObterPost(postagemId, null);
                    // The associated projects are read from the original post before its fields
                    // are reset, so the new post is published to the same projects.
                    projetos = client.Proxy.ListarProjetosAssociados(postagemId, Sessao.Usuario.Id.Value);
                    // The original post is reused as a template. Its description and content are
                    // replaced, its date is set to now, and its id, likes, location, reminder and
                    // owner details are cleared or reassigned to the current user.
                    post.Descricao = String.Format(Documentos.DocumentoNovaVersao, file.FileName);
                    post.Conteudo = observacao;
                    post.DataPublicacao = DateTime.Now;
                    post.QuantidadeCurtir = 0;
                    post.Retroativa = null;
                    post.Departamento = "";
                    post.EmailDonoPostagem = "";
                    post.Id = 0;
                    post.Latitude = decimal.Zero;
                    post.Lembrete = null;
                    post.Longitude = decimal.Zero;
                    post.UsuarioDonoId = Sessao.Usuario.Id.Value;
                    // The id returned for the new post is kept to link the file version to it and
                    // to cancel the post on failure.
                    idTimeline = client.Proxy.PostarVersao(Postagem.CriarDominio(post), projetos);

                }

                using (var client = new Client<IServicoArquivo>())
                {
                    String pastaTaxonomia = new DadosProjeto { Id = projetoId }.NomeBiblioteca;
                    var newArquivo = Arquivo.CriarNovoArquivo(
                        file.FileName,
                        pastaTaxonomia,
                        streamFile, Sessao.Usuario.Id.Value);
                    newArquivo.Id = arquivoId;
                    newArquivo.Observacao = observacao;
                    newArquivo.ClassificacaoTaxonomia = new ClassificacaoTaxonomia { Id = classificacaoTaxonomiaId };
                    // The version points to the newly published post, not to the one the caller
                    // passed in.
                    newArquivo.Post = new Postagem { Id = idTimeline };
                    client.Proxy.IncluirVersaoAnexo(newArquivo);
                    // Runs only after the version has been stored, and receives the original post
                    // id rather than idTimeline.
                    client.Proxy.AtualizarVersaoPostagemArquivo(arquivoId, postagemId);
                }
            }
            catch (System.ServiceModel.FaultException<Resource.Services.FaultContracts.DomainFaultContract>)
            {
                // The fault detail is not shown to the caller: both catch blocks cancel the new
                // post and return the same generic error.
                using (var clientTimeline = new Client<IServicoTimeline>())
                {
                    clientTimeline.Proxy.CancelarPostagem(idTimeline);
                }

                return Json(new { Sucesso = false, Erros = Comum.ErroInesperadoContateAdministrador });
            }
            catch (Exception)
            {
                using (var clientTimeline = new Client<IServicoTimeline>())
                {
                    clientTimeline.Proxy.CancelarPostagem(idTimeline);
                }

                return Json(new { Sucesso = false, Erros = Comum.ErroInesperadoContateAdministrador });
            }
            return Json(new { Sucesso = true });
        }

        /// <summary>
        /// Matches the version branch of UploadVersaoArquivoTemplate: it checks the extension, then
        /// stores a new version of arquivoId in "TEMPLATES" with no post. Only domain faults are
        /// caught.
        /// </summary>
        [HttpPost]
        public ActionResult UploadVersaoTemplate(HttpPostedFileBase file, long arquivoId, long classificacaoTaxonomiaId, String nomeOriginal, String observacao)
        {
            try
            {

                var fileOriginal = new FileInfo(nomeOriginal);
                var fileNovo = new FileInfo(file.FileName);

                if (fileOriginal.Extension.ToLower() != fileNovo.Extension.ToLower())
                {
                    return Json(new { Sucesso = false, Erros = Documentos.ArquivoDeveTerMesmaExtensao });
                }

                var binaryReader = new BinaryReader(file.InputStream);
                byte[] streamFile = binaryReader.ReadBytes((Int32)file.InputStream.Length);
                using (var client = new Client<IServicoArquivo>())
                {
                    String pastaTaxonomia = "TEMPLATES";
                    var newArquivo = Arquivo.CriarNovoArquivo(
                                    file.FileName,
                                    pastaTaxonomia,
                                    streamFile, Sessao.Usuario.Id.Value);
                    newArquivo.ClassificacaoTaxonomia = new ClassificacaoTaxonomia { Id = classificacaoTaxonomiaId };
                    newArquivo.Id = arquivoId;
                    newArquivo.Observacao = observacao;
                    client.Proxy.IncluirVersaoAnexo(newArquivo);
                }
            }
            catch (System.ServiceModel.FaultException<Resource.Services.FaultContracts.DomainFaultContract> ex)
            {
                return Json(new { Sucesso = false, Erros = ex.Message });
            }
            return Json(new { Sucesso = true });
        }

        public ActionResult ModalGalleriaPostPhoto(long postId)
        {

            using (var clientTimeline = new Client<IServicoTimeline>())
            {
                // The photo list is fetched while the client is open and handed to the shared
                // gallery partial view as its model.
                return PartialView("~/Views/Shared/ModalGalleriaPostPhoto.cshtml", clientTimeline.Proxy.ListarFotosPost(postId));
            }

        }
        /// <summary>
        /// Builds the HTML for up to three photo thumbnails of a post, plus a link when there are
        /// more. Urls are resolved through urlHelper.
        /// </summary>
        public HtmlString RenderizarFotosPost(long postId, UrlHelper urlHelper = null)
        {
            List<FotoPostDto> listaFotos;
            List<string> ListaRenderizar = new List<string>();
            // Sizes are in pixels. For one photo, each item is 425 wide and 320 high. For two, 425
            // / 2 gives 212 wide and 155 high. For three or more, 425 / 3 gives 141 wide and 100
            // high. Each image is the item width minus the 5px padding, so 420, 207 or 136.
            int width = 425;
            int widthItem = 425;

            int heightItem = 320;
            int qtde = 0;

            int padding = 5;

            using (var clientTimeline = new Client<IServicoTimeline>())
            {
                listaFotos = clientTimeline.Proxy.ListarFotosPost(postId);


            }

            qtde = listaFotos.Count();
            // The link appears only for more than three photos. With 5 photos its text reads "5
            // fotos adicionadas".
            var mostrarMais = qtde > 3;
            if (qtde == 2)
            {
                widthItem = width / 2;
                heightItem = 155;
            }

            else if (qtde >= 3)
            {
                widthItem = width / 3;
                heightItem = 100;
            }

            TagBuilder divGroup = new TagBuilder("div");
            divGroup.AddCssClass("fotos-post");
            // With no photos the group gets no fixed height. Otherwise the group is exactly as
            // high as one item row.
            if (qtde == 0)
            {
                divGroup.MergeAttribute("style", "height: auto;");
            }
            else
            {
                divGroup.MergeAttribute("style", "height: " + heightItem + "px;");
            }






            foreach (var item in listaFotos.Take(3))
            {
                String urlString = string.Empty;
                // A null item, or one with neither a reference nor a stream id, still gets a div
                // and img, but its src is built from an empty string.
                if (item != null && (!item.Referencia.IsNullOrWhiteSpace() || item.IdStream != Guid.Empty))
                {
                    // The reference and name are URL-encoded and sent as the referencia, nome and
                    // id parameters that CarregarFotoPost binds.
                    urlString = String.Format("~/Arquivo/CarregarFotoPost?referencia={0}&nome={1}&id={2}", HttpUtility.UrlEncode(item.Referencia), HttpUtility.UrlEncode(item.NomeOriginal), item.IdStream);

                }

                TagBuilder divImagem = new TagBuilder("div");
                divImagem.AddCssClass("div-imagem");
                divImagem.MergeAttribute("style", "width: " + (widthItem - padding) + "px; " +
                                                  "height: " + heightItem + "px; " +
                                                  "padding-right:" + padding + "px;");

                TagBuilder img = new TagBuilder("img");
                img.MergeAttribute("src", urlHelper.Content(urlString));
                img.MergeAttribute("style", "width: " + (widthItem - padding) + "px; " +
                                                  "height: auto !important;");


                // The img is rendered self-closing inside its sized div, and the divs are
                // concatenated in list order.
                divImagem.InnerHtml = img.ToString(TagRenderMode.SelfClosing);
                ListaRenderizar.Add(divImagem.ToString());
            }
            String insertHtml = String.Empty;

            foreach (var item in ListaRenderizar)
            {
                insertHtml = insertHtml + item;
            }
            divGroup.InnerHtml = insertHtml;
            if (mostrarMais)
            {
                TagBuilder link = new TagBuilder("a");
                link.SetInnerText(string.Format("{0} fotos adicionadas", qtde));
                link.MergeAttribute("href", "javascript:void(0);");
                // The data-id carries the post id on the link, alongside the link-galleria class.
                link.MergeAttribute("data-id", postId.ToString());
                link.AddCssClass("link-galleria");
                divGroup.InnerHtml += link.ToString();
            }
            return MvcHtmlString.Create(divGroup.ToString());
        }
        /// <summary>
        /// Returns a photo's bytes. It gives a null result when the name is blank or when both the
        /// reference and the id are missing. Unlike DownloadArquivo, the reference is used as
        /// given, without the "vti" narrowing.
        /// </summary>
        public ActionResult CarregarFotoPost(String referencia, String nome, Guid id)
        {
            using (var client = new Client<IServicoArquivo>())
            {

                if ((referencia.IsNullOrWhiteSpace() && id == Guid.Empty) || nome.IsNullOrWhiteSpace())
                {
                    return null;
                }

                Guid idStreamDaImagem = id;
                // The id is looked up from the reference only when the given id is Guid.Empty.
                idStreamDaImagem = id == Guid.Empty && !referencia.IsNullOrWhiteSpace() ? client.Proxy.ObterIdStremDeArquivosMigracao(referencia) : idStreamDaImagem;
                var imagemStreamMigracao = client.Proxy.ObterArquivosStreamMigracao(idStreamDaImagem);
                return File(imagemStreamMigracao.ArquivoBytes, FileEx.GetMIMEType(Path.GetExtension(nome)), nome.Substring(nome.LastIndexOf('/') + 1));
            }
        }
        /// <summary>
        /// Renders the send-by-email modal with the size totals of the chosen files and returns its
        /// HTML inside JSON.
        /// </summary>
        public JsonResult ModalEnviarEmail(List<EmailArquivoPesquisaDto> nomes)
        {
            EmailArquivoDto tamanho = ObterTamanhoArquivos(nomes);
            return Json(new { Sucesso = true, Html = ControllerExtensions.RenderViewToString(this, "~/Views/Shared/ModalEnviarEmail.cshtml", tamanho) });
        }

        public ActionResult ObterTamanhoTotal(List<EmailArquivoPesquisaDto> nomes)
        {
            EmailArquivoDto tamanho = ObterTamanhoArquivos(nomes);
            // Returns only the total and the limit computed by ObterTamanhoArquivos.
            return Json(new { Sucesso = true, Total = tamanho.Total, Limite = tamanho.Limite });
        }

        /// <summary>
        /// For an empty list, the service is not called and a fresh EmailArquivoDto is returned as
        /// it is.
        /// </summary>
        private EmailArquivoDto ObterTamanhoArquivos(List<EmailArquivoPesquisaDto> nomes)
        {
            var retorno = new EmailArquivoDto();
            if (nomes.Count > 0)
            {
                using (var client = new Client<IServicoArquivo>())
                {
                    retorno = client.Proxy.ObterTamanhoArquivos(nomes);
                }
            }
            return retorno;
        }
        /// <summary>
        /// ValidateInput(false) turns off ASP.NET request validation, so the posted model may
        /// contain markup.
        /// </summary>
        [ValidateInput(false)]
        public JsonResult EnviarArquivosEmail(EnviarArquivoEmailModel model)
        {
            try
            {
                using (var client = new Client<IServicoArquivo>())
                {
                    // The domain object is built from the model together with the current user's
                    // id and department.
                    client.Proxy.SalvarEmailArquivo(model.ToDominio(Sessao.Usuario.Id.Value, Sessao.Usuario.Departamento));
                }

                return Json(new { Sucesso = true });
            }
            catch (System.ServiceModel.FaultException<Resource.Services.FaultContracts.DomainFaultContract> e)
            {
                return Json(new { Sucesso = false, Erros = e.Detail.Messages });
            }
            catch
            {
                // Erros is a list in both failure branches: the fault's messages, or a single-item
                // list holding the generic error.
                return Json(new { Sucesso = false, Erros = new List<string>() { Comum.ErroInesperadoContateAdministrador } });
            }
        }

        /// <summary>
        /// Collects every file of a post and maps each to its name, reference and stream id. It
        /// sizes them like ModalEnviarEmail, then stamps the post and privacy ids onto the result
        /// before rendering the same modal.
        /// </summary>
        public JsonResult ModalEnviarPostEmail(long postagemId, int privacidadeId)
        {
            List<ArquivoDto> listaArquivos;
            using (var client = new Client<IServicoArquivo>())
            {
                listaArquivos = client.Proxy.ListarArquivosPostagem(postagemId);
            }
            var toDtoView = listaArquivos.Select(x => new EmailArquivoPesquisaDto()
            {
                Nome = x.NomeOriginal,
                Referencia = x.Referencia,
                IdStream = x.IdStream
            }).ToList();
            var tamanho = ObterTamanhoArquivos(toDtoView);
            tamanho.PostagemId = postagemId;
            tamanho.PrivacidadeId = privacidadeId;
            return Json(new { Sucesso = true, Html = ControllerExtensions.RenderViewToString(this, "~/Views/Shared/ModalEnviarEmail.cshtml", tamanho) });
        }

    }
}
