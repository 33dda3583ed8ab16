/*
 * Migrates stored files from reference-based storage into stream records, and serves the files
 * back so the result can be checked. Index reads a window of records from one of five tables
 * chosen by tb. For each record that has a reference and a name but no IdStream, it calls
 * SharepointMigrationUtil.SaveFile, and it builds one SharepointFilesModel row per record showing
 * the outcome. File finds a single record and returns its content, either from stored stream bytes
 * or by reference through IServicoArquivo, and falls back to a placeholder image when that fails.
 * The other actions page through stream records, download one by Guid, wrap an upload in a stream
 * DTO and show a project's timeline posts; every service call opens a Client<T> inside a using
 * block.
 */
namespace Lansazo.AlphaBook.Controllers
{
    using Lansazo.AlphaBook.Dominio.DTO;
    using Lansazo.AlphaBook.Dominio.DTO.Admin;
    using Lansazo.AlphaBook.Models.Home;
    using Lansazo.AlphaBook.Models.SharepointMigration;
    using Lansazo.AlphaBook.Servicos.Contratos;
    using Lansazo.AlphaBook.Util;
    using Resource.Core;
    using Resource.Services;
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Drawing.Imaging;
    using System.IO;
    using System.Linq;
    using System.Text.RegularExpressions;
    using System.Web;
    using System.Web.Mvc;

    /// <summary>
    /// Actions read the signed-in user from Sessao. Sessao.Usuario.Id.Value throws
    /// InvalidOperationException when Id is null, so the migration and Posts paths need a session
    /// user with an Id.
    /// </summary>
    public class SharepointMigrationController : BaseController
    {
        /// <summary>
        /// Migrates one window of records for the table named by tb, passing inicial and final
        /// unchanged to the service's ...PorIndexMigracao call, and returns one row per record.
        /// Known tb values are arquivos, usuarios, historico-arquivos, link-email and
        /// material-treinamento. Any other tb, or an empty window, leaves listaRetorno null, so the
        /// view receives a null model.
        /// </summary>
        public ActionResult Index(string tb, int inicial = 1, int final = 5)
        {
            ViewBag.sMigration = "Sharepoint Migration";
            List<ArquivoDto> listaArquivos = null;
            List<UsuarioDto> listaUsuarios = null;
            List<HistoricoArquivoDto> listaHistorico = null;
            List<LinkEmailDto> listaLinkEmail = null;
            List<MaterialTreinamentoDto> listaMaterialTreinamento = null;

            // A single util instance serves every SaveFile call in whichever branch runs.
            SharepointMigrationUtil sharepointMigration = new SharepointMigrationUtil();
            bool success = false;

            List<SharepointFilesModel> listaRetorno = null;

            switch (tb)
            {
                case "arquivos":
                    {
                        using (Client<IServicoArquivo> cliente = new Client<IServicoArquivo>())
                        {
                            // The list is built while the client is still open; the client is
                            // disposed when the using block ends, before the loop runs.
                            listaArquivos = cliente.Proxy.ListarArquivosPorIndexMigracao(inicial, final).ToList();
                        }

                        if (listaArquivos != null && listaArquivos.Count > 0)
                        {
                            listaRetorno = new List<SharepointFilesModel>();

                            foreach (ArquivoDto arquivo in listaArquivos)
                            {
                                // Reset for each record so a previous record's outcome never
                                // carries into this row's Migrado.
                                success = false;

                                // Only records with a reference, an original name and no stream id
                                // yet are migrated. A record that already has an IdStream counts
                                // as migrated. One that lacks a reference or a name counts as not
                                // migrated.
                                if (!arquivo.Referencia.IsNullOrWhiteSpace() && !arquivo.NomeOriginal.IsNullOrWhiteSpace() && arquivo.IdStream == Guid.Empty)
                                {
                                    // The extension is cut from the last dot and lower-cased, e.g.
                                    // "Plano.Final.PNG" gives ".png". With no dot it defaults to
                                    // ".jpg". IndexOf and LastIndexOf agree on whether any dot
                                    // exists, so the cut never starts at -1.
                                    string extensao = (arquivo.NomeOriginal.IndexOf('.') > -1) ?
                                                                arquivo.NomeOriginal.Substring(arquivo.NomeOriginal.LastIndexOf('.')).ToLower() : ".jpg";

                                    // Passes the reference to read from, the display name, the
                                    // extension, the record key, the target table and the id of
                                    // the user running the migration; the returned bool becomes
                                    // Migrado.
                                    success = sharepointMigration.SaveFile(
                                            arquivo.Referencia,
                                            arquivo.NomeOriginal,
                                            extensao,
                                            arquivo.IdArquivo,
                                            SharepointMigrationUtil.tabelas.arquivos,
                                            Sessao.Usuario.Id.Value);
                                }
                                else
                                {
                                    success = arquivo.IdStream != Guid.Empty;
                                }

                                // Extensao here comes from Path.GetExtension, which returns "" for
                                // a name without a dot. A row can therefore show an empty
                                // extension while SaveFile was given the ".jpg" default.
                                listaRetorno.Add(new SharepointFilesModel()
                                {
                                    ColIndex = (int)arquivo.ColIndex,
                                    Id = arquivo.IdArquivo,
                                    Name = arquivo.NomeOriginal,
                                    Reference = arquivo.Referencia,
                                    Tabela = "arquivos",
                                    Extensao = Path.GetExtension(arquivo.NomeOriginal ?? "").ToLower(),
                                    Migrado = success
                                });
                            }
                        }

                        break;
                    }
                case "usuarios":
                    {
                        using (Client<IServicoUsuario> cliente = new Client<IServicoUsuario>())
                        {
                            listaUsuarios = cliente.Proxy.ListarUsuariosPorIndexMigracao(inicial, final).ToList();
                        }

                        if (listaUsuarios != null && listaUsuarios.Count > 0)
                        {
                            listaRetorno = new List<SharepointFilesModel>();

                            foreach (UsuarioDto usuario in listaUsuarios)
                            {
                                success = false;

                                // Users are migrated by their profile photo: the photo reference
                                // and its original name play the role of Referencia and
                                // NomeOriginal.
                                if (!usuario.FotoPerfilReferencia.IsNullOrWhiteSpace() && !usuario.FotoPerfilOriginal.IsNullOrWhiteSpace() && usuario.IdStream == Guid.Empty)
                                {
                                    string extensao = (usuario.FotoPerfilOriginal.IndexOf('.') > -1) ?
                                                                usuario.FotoPerfilOriginal.Substring(usuario.FotoPerfilOriginal.LastIndexOf('.')).ToLower() : ".jpg";

                                    success = sharepointMigration.SaveFile(
                                            usuario.FotoPerfilReferencia,
                                            usuario.FotoPerfilOriginal,
                                            extensao,
                                            usuario.Id,
                                            SharepointMigrationUtil.tabelas.usuarios,
                                            Sessao.Usuario.Id.Value);
                                }
                                else
                                {
                                    success = usuario.IdStream != Guid.Empty;
                                }

                                // A user with no photo reference is still listed. Name falls back
                                // to Login, Reference to "-----" and Extensao to null, and Migrado
                                // is false unless IdStream is already set.
                                listaRetorno.Add(new SharepointFilesModel()
                                {
                                    ColIndex = (int)usuario.ColIndex,
                                    Id = usuario.Id,
                                    Name = usuario.FotoPerfilReferencia.IsNullOrWhiteSpace() ? usuario.Login : usuario.FotoPerfilOriginal,
                                    Reference = usuario.FotoPerfilReferencia.IsNullOrWhiteSpace() ? "-----" : usuario.FotoPerfilReferencia,
                                    Tabela = "usuarios",
                                    Extensao = usuario.FotoPerfilReferencia.IsNullOrWhiteSpace() ? null : Path.GetExtension(usuario.FotoPerfilOriginal ?? "").ToLower(),
                                    Migrado = success
                                });
                            }
                        }
                        break;
                    }
                case "historico-arquivos":
                    {
                        using (Client<IServicoDocumento> cliente = new Client<IServicoDocumento>())
                        {
                            listaHistorico = cliente.Proxy.ListarArquivosPorIndexMigracao(inicial, final).ToList();
                        }

                        if (listaHistorico != null && listaHistorico.Count > 0)
                        {
                            listaRetorno = new List<SharepointFilesModel>();

                            foreach (HistoricoArquivoDto historico in listaHistorico)
                            {
                                success = false;

                                // Same rule as for arquivos, using NomeArquivo as the name and
                                // HistoricoId as the key.
                                if (!historico.Referencia.IsNullOrWhiteSpace() && !historico.NomeArquivo.IsNullOrWhiteSpace() && historico.IdStream == Guid.Empty)
                                {
                                    string referencia = historico.Referencia;

                                    // A reference containing "vti" is cut down to the part that
                                    // starts at a /TEMPLATES or /PRJ segment (optionally followed
                                    // by digits). E.g. "a/vti/x/PRJ7/docs/plano_v2.xlsx?v=1"
                                    // becomes "/PRJ7/docs/plano_v2.xlsx", because '?' is outside
                                    // the character class and ends the match. The pattern is
                                    // case-sensitive, and with no match the full reference is
                                    // kept.
                                    if (historico.Referencia.Contains("vti"))
                                    {
                                        Regex reg = new Regex("/(TEMPLATES|PRJ)[0-9]*/[A-Za-z0-9./_-]*");
                                        Match match = reg.Match(historico.Referencia);

                                        if (match.Success)
                                        {
                                            referencia = match.Value;
                                        }
                                    }

                                    string extensao = (historico.NomeArquivo.IndexOf('.') > -1) ?
                                                                historico.NomeArquivo.Substring(historico.NomeArquivo.LastIndexOf('.')).ToLower() : ".jpg";

                                    success = sharepointMigration.SaveFile(
                                            referencia,
                                            historico.NomeArquivo,
                                            extensao,
                                            historico.HistoricoId,
                                            SharepointMigrationUtil.tabelas.historicoArquivos,
                                            Sessao.Usuario.Id.Value);
                                }
                                else
                                {
                                    success = historico.IdStream != Guid.Empty;
                                }

                                // The row shows the untrimmed Referencia, not the trimmed value
                                // passed to SaveFile.
                                listaRetorno.Add(new SharepointFilesModel()
                                {
                                    ColIndex = (int)historico.ColIndex,
                                    Id = historico.HistoricoId,
                                    Name = historico.NomeArquivo,
                                    Reference = historico.Referencia,
                                    Tabela = "historico-arquivos",
                                    Extensao = Path.GetExtension(historico.NomeArquivo ?? "").ToLower(),
                                    Migrado = success
                                });
                            }
                        }

                        break;
                    }
                case "link-email":
                    {
                        using (Client<IServicoEmail> cliente = new Client<IServicoEmail>())
                        {
                            listaLinkEmail = cliente.Proxy.ListarLinkEmailPorIndexMigracao(inicial, final).ToList();
                        }

                        if (listaLinkEmail != null && listaLinkEmail.Count > 0)
                        {
                            listaRetorno = new List<SharepointFilesModel>();

                            foreach (LinkEmailDto linkEmail in listaLinkEmail)
                            {
                                success = false;

                                // Link-email records use Nome as the file name and Id as the key.
                                if (!linkEmail.Referencia.IsNullOrWhiteSpace() && !linkEmail.Nome.IsNullOrWhiteSpace() && linkEmail.IdStream == Guid.Empty)
                                {
                                    // When Nome has no dot this table defaults to ".pdf", unlike
                                    // the ".jpg" default of the first three tables.
                                    string extensao = (linkEmail.Nome.IndexOf('.') > -1) ?
                                                               linkEmail.Nome.Substring(linkEmail.Nome.LastIndexOf('.')).ToLower() : ".pdf";

                                    success = sharepointMigration.SaveFile(
                                            linkEmail.Referencia,
                                            linkEmail.Nome,
                                            extensao,
                                            linkEmail.Id,
                                            SharepointMigrationUtil.tabelas.linkEmail,
                                            Sessao.Usuario.Id.Value);
                                }
                                else
                                {
                                    success = linkEmail.IdStream != Guid.Empty;
                                }

                                listaRetorno.Add(new SharepointFilesModel()
                                {
                                    ColIndex = (int)linkEmail.ColIndex,
                                    Id = linkEmail.Id,
                                    Name = linkEmail.Nome,
                                    Reference = linkEmail.Referencia,
                                    Tabela = "link-email",
                                    Extensao = Path.GetExtension(linkEmail.Nome ?? "").ToLower(),
                                    Migrado = success
                                });
                            }
                        }

                        break;
                    }
                case "material-treinamento":
                    {
                        using (Client<IServicoDocumento> cliente = new Client<IServicoDocumento>())
                        {
                            listaMaterialTreinamento = cliente.Proxy.ListarMaterialTreinamentoPorIndexMigracao(inicial, final).ToList();
                        }

                        if (listaMaterialTreinamento != null && listaMaterialTreinamento.Count > 0)
                        {
                            listaRetorno = new List<SharepointFilesModel>();

                            foreach (MaterialTreinamentoDto material in listaMaterialTreinamento)
                            {
                                success = false;

                                // Training material follows the same rule, keyed by Id with
                                // NomeOriginal as the name.
                                if (!material.Referencia.IsNullOrWhiteSpace() && !material.NomeOriginal.IsNullOrWhiteSpace() && material.IdStream == Guid.Empty)
                                {
                                    // Defaults to ".pdf" when there is no dot, like link-email.
                                    string extensao = (material.NomeOriginal.IndexOf('.') > -1) ?
                                                                material.NomeOriginal.Substring(material.NomeOriginal.LastIndexOf('.')).ToLower() : ".pdf";

                                    success = sharepointMigration.SaveFile(
                                            material.Referencia,
                                            material.NomeOriginal,
                                            extensao,
                                            material.Id,
                                            SharepointMigrationUtil.tabelas.materialTreinamento,
                                            Sessao.Usuario.Id.Value);
                                }
                                else
                                {
                                    success = material.IdStream != Guid.Empty;
                                }

                                listaRetorno.Add(new SharepointFilesModel()
                                {
                                    ColIndex = (int)material.ColIndex,
                                    Id = material.Id,
                                    Name = material.NomeOriginal,
                                    Reference = material.Referencia,
                                    Tabela = "material-treinamento",
                                    Extensao = Path.GetExtension(material.NomeOriginal ?? "").ToLower(),
                                    Migrado = success
                                });
                            }
                        }
                        break;
                    }
            }

            return View(listaRetorno);
        }

        /// <summary>
        /// Without an Id the view gets an empty list and postsCount 0. With an Id,
        /// HomeModel.Carregar receives the session user's id, login, email, department and admin
        /// flag plus the project Id, and the loaded timeline posts become the model.
        /// </summary>
        public ActionResult Posts(long? Id)
        {
            HomeModel homeModel = new HomeModel();
            List<PostagemModel> postagens = new List<PostagemModel>();

            if (Id.HasValue)
            {
                homeModel.Carregar(
                    Sessao.Usuario.Id.Value,
                    Sessao.Usuario.Login,
                    Id,
                    Sessao.Usuario.Email,
                    Sessao.Usuario.Departamento,
                    Sessao.Usuario.Administrador);

                // Assigned after Carregar returns, straight from the session and the route Id.
                homeModel.Nome = Sessao.Usuario.Nome;
                homeModel.Sobrenome = Sessao.Usuario.Sobrenome;
                homeModel.ProjetoId = Id;
                postagens = homeModel.Timeline.Posts.ToList();
            }

            ViewBag.postsCount = postagens.Count();

            return View(postagens);
        }

        /// <summary>
        /// Streams the content of the record with key id in table tb, in two passes. The first
        /// switch finds the record and collects its name, reference and stream id; arquivos opens
        /// its stream right there. The second switch opens the stream by reference for the other
        /// tables. Any failure while building the result, including a record that was not found,
        /// returns the placeholder image instead.
        /// </summary>
        public ActionResult File(string tb, long id)
        {
            string archiveName = string.Empty;
            Stream archiveStream = null;
            string archiveReference = string.Empty;
            Guid archiveStreamId = Guid.Empty;

            switch (tb)
            {
                case "arquivos":
                    {
                        using (Client<IServicoArquivo> cliente = new Client<IServicoArquivo>())
                        {
                            // Searches only what the service returns for the window 1 to 20000, so
                            // an id outside that window counts as not found. The break leaves the
                            // switch, and the using block still disposes the client.
                            ArquivoDto arq = cliente.Proxy.ListarArquivosPorIndexMigracao(1, 20000).FirstOrDefault(x => x.IdArquivo == id);
                            if (arq == null)
                                break;
                            archiveName = arq.NomeOriginal;

                            // An already migrated record is read from its stored bytes wrapped in
                            // a MemoryStream; otherwise the file is fetched by its reference.
                            if (arq.IdStream != Guid.Empty)
                            {
                                archiveStream = new MemoryStream(cliente.Proxy.ObterArquivosStreamMigracao(arq.IdStream).ArquivoBytes);
                            }
                            else
                            {
                                archiveStream = cliente.Proxy.ObterArquivo(arq.Referencia);
                            }
                        }
                        break;
                    }
                case "usuarios":
                    {
                        using (Client<IServicoUsuario> cliente = new Client<IServicoUsuario>())
                        {
                            UsuarioDto arq = cliente.Proxy.ListarUsuariosPorIndexMigracao(1, 20000).FirstOrDefault(x => x.Id == id);
                            if (arq == null)
                                break;

                            // Only name, reference and stream id are collected here; the stream is
                            // opened in the second switch.
                            archiveName = arq.FotoPerfilOriginal;
                            archiveReference = arq.FotoPerfilReferencia;
                            archiveStreamId = arq.IdStream;
                        }

                        break;
                    }
                case "historico-arquivos":
                    {
                        using (Client<IServicoDocumento> cliente = new Client<IServicoDocumento>())
                        {
                            // Unlike Index, the reference is kept whole here, without the vti
                            // trimming.
                            HistoricoArquivoDto arq = cliente.Proxy.ListarArquivosPorIndexMigracao(1, 20000).FirstOrDefault(x => x.HistoricoId == id);
                            if (arq == null)
                                break;
                            archiveName = arq.NomeArquivo;
                            archiveReference = arq.Referencia;
                        }
                        break;
                    }
                case "link-email":
                    {
                        using (Client<IServicoEmail> cliente = new Client<IServicoEmail>())
                        {
                            LinkEmailDto arq = cliente.Proxy.ListarLinkEmailPorIndexMigracao(1, 20000).FirstOrDefault(x => x.Id == id);
                            if (arq == null)
                                break;
                            archiveName = arq.Nome;
                            archiveReference = arq.Referencia;
                        }
                        break;
                    }
                case "material-treinamento":
                    {
                        using (Client<IServicoDocumento> cliente = new Client<IServicoDocumento>())
                        {
                            MaterialTreinamentoDto arq = cliente.Proxy.ListarMaterialTreinamentoPorIndexMigracao(1, 20000).FirstOrDefault(x => x.Id == id);
                            if (arq == null)
                                break;
                            archiveName = arq.NomeOriginal;
                            archiveReference = arq.Referencia;
                        }
                        break;
                    }
            }

            #region Additional Cases

            // arquivos falls into default, where archiveReference is still empty, so the stream
            // opened in the first pass is kept. material-treinamento is also handled by default.
            switch (tb)
            {
                case "usuarios":
                    {
                        // A user without a photo reference gets no stream even when IdStream is
                        // set, which ends in the placeholder.
                        if (!archiveReference.IsNullOrWhiteSpace())
                        {
                            using (Client<IServicoArquivo> cliente = new Client<IServicoArquivo>())
                            {
                                if (archiveStreamId != Guid.Empty)
                                {
                                    archiveStream = new MemoryStream(cliente.Proxy.ObterArquivosStreamMigracao(archiveStreamId).ArquivoBytes);
                                }
                                else
                                {
                                    archiveStream = cliente.Proxy.ObterArquivo(archiveReference);
                                }
                            }
                        }
                        break;
                    }
                case "historico-arquivos":
                    {
                        // historico-arquivos reads by reference only; IdStream is not consulted
                        // here.
                        if (!archiveReference.IsNullOrWhiteSpace())
                        {
                            using (Client<IServicoArquivo> cliente = new Client<IServicoArquivo>())
                            {
                                archiveStream = cliente.Proxy.ObterArquivo(archiveReference);
                            }
                        }
                        break;
                    }
                case "link-email":
                    {
                        // link-email also reads by reference only, whatever its IdStream holds.
                        if (!archiveReference.IsNullOrWhiteSpace())
                        {
                            using (Client<IServicoArquivo> cliente = new Client<IServicoArquivo>())
                            {
                                archiveStream = cliente.Proxy.ObterArquivo(archiveReference);
                            }
                        }
                        break;
                    }
                default:
                    {
                        // Used for material-treinamento and for any unknown tb. For unknown tb the
                        // reference is empty, so no stream is opened.
                        if (!archiveReference.IsNullOrWhiteSpace())
                        {
                            using (Client<IServicoArquivo> cliente = new Client<IServicoArquivo>())
                            {
                                archiveStream = cliente.Proxy.ObterArquivo(archiveReference);
                            }
                        }
                        break;
                    }
            }
            #endregion

            #region Load Placeholder image
            // A null stream makes the FileStreamResult constructor throw ArgumentNullException,
            // and a null archiveName from a found record throws on IndexOf. Both land in the catch
            // and return the placeholder. A missing record leaves archiveName empty, so it fails
            // on the null stream instead.
            try
            {
                // The MIME type comes from the text after the last dot, passed without
                // lower-casing; with no dot it is the type for ".jpg".
                var type = (archiveName.IndexOf('.') > -1) ?
                                            FileEx.GetMIMEType(archiveName.Substring(archiveName.LastIndexOf('.'))) :
                                            FileEx.GetMIMEType(".jpg");

                // The download name is what follows the last '/', e.g. "docs/plano.pdf" gives
                // "plano.pdf". With no slash, LastIndexOf returns -1, +1 gives 0, and the whole
                // name is kept.
                var fileName = archiveName.Substring(archiveName.LastIndexOf('/') + 1);

                return new FileStreamResult(archiveStream, type)
                {
                    FileDownloadName = fileName
                };
            }
            catch
            {
                return ObterFotoUsuarioSemImagem();
            }
            #endregion
        }

        /// <summary>
        /// Only places tb, extension and idArquivo in ViewBag for the view; nothing is loaded here.
        /// </summary>
        public ActionResult ArquivoSharepointPage(string tb, string extension, long idArquivo)
        {
            ViewBag.tb = tb;
            ViewBag.idArquivo = idArquivo;
            ViewBag.extension = extension;

            return View();
        }

        /// <summary>
        /// Fallback for File: loads usuario.jpg from Content/img as a Bitmap and hands it to
        /// ImageResult with PNG format and a 100 by 100 size.
        /// </summary>
        private ActionResult ObterFotoUsuarioSemImagem()
        {
            return new ImageResult(new Bitmap(Server.MapPath("~/Content/img/usuario.jpg")), ImageFormat.Png, new Size(100, 100));
        }

        #region PostFiles
        /// <summary>
        /// Reads an uploaded file into memory and wraps it in an ImageStreamFileMigracaoDto with a
        /// new Guid, the name, the extension, the bytes and a hash from
        /// SharepointMigrationCriptoUtil.GetHashMd5, then shows the view with a message. A null or
        /// empty upload only sets "File is null!!".
        /// </summary>
        [HttpPost]
        public ActionResult PostsFile(HttpPostedFileBase docfile)
        {
            try
            {
                if (docfile != null && docfile.ContentLength > 0)
                {
                    // Path.GetFileName drops any folder part from the posted name, keeping only
                    // the final segment.
                    string originalFileName = Path.GetFileName(docfile.FileName);

                    // The buffer is sized from ContentLength, which the check above guarantees is
                    // positive.
                    byte[] fileInBytes = new byte[docfile.ContentLength];

                    docfile.InputStream.Read(fileInBytes, 0, fileInBytes.Length);

                    var imageName = originalFileName;
                    // "foto.PNG" gives ".PNG", with its case kept. A name without a dot makes
                    // Substring(-1) throw ArgumentOutOfRangeException, which the catch turns into
                    // "File upload failed!!".
                    var imageExt = originalFileName.Substring(originalFileName.LastIndexOf('.'));

                    var imageStream = new ImageStreamFileMigracaoDto()
                    {
                        ImagemId = Guid.NewGuid(),
                        ImagemOriginalNome = imageName,
                        ImagemExtensao = imageExt,
                        ArquivoBytes = fileInBytes,
                        Hash = SharepointMigrationCriptoUtil.GetHashMd5(fileInBytes)
                    };

                    imageStream = SaveImageSql(imageStream);

                    // SaveResult chooses between the success text and the DTO's own ErrorMessage;
                    // the DTO also goes to ViewBag for the view.
                    ViewBag.Message = imageStream.SaveResult ? "File Uploaded Successfully!!" : imageStream.ErrorMessage;
                    ViewBag.imageStream = imageStream;
                }
                else
                {
                    ViewBag.Message = "File is null!!";
                }

                return View();
            }
            catch
            {
                ViewBag.Message = "File upload failed!!";
                return View();
            }
        }

        private ImageStreamFileMigracaoDto SaveImageSql(ImageStreamFileMigracaoDto imgStream)
        {
            return imgStream;
        }
        #endregion

        #region ArquivoPage
        /// <summary>
        /// Downloads one stream record by Guid. The stored bytes are wrapped in a MemoryStream, the
        /// MIME type comes from the stored extension and the download name is the stored original
        /// name. img is used without a null check, so the service must return a record for
        /// idArquivo.
        /// </summary>
        public ActionResult Arquivo(Guid idArquivo)
        {
            ImageStreamFileMigracaoDto img;

            using (Client<IServicoArquivo> cliente = new Client<IServicoArquivo>())
            {
                img = cliente.Proxy.ObterArquivosStreamMigracao(idArquivo);
            }

            string type = FileEx.GetMIMEType(img.ImagemExtensao);

            var fileResult = new FileStreamResult(new MemoryStream(img.ArquivoBytes), type)
            {
                FileDownloadName = img.ImagemOriginalNome
            };

            return fileResult;
        }
        /// <summary>
        /// Hands the Guid to the view as its model; nothing is fetched here.
        /// </summary>
        public ActionResult ArquivoPage(Guid idArquivo)
        {
            return View(idArquivo);
        }
        #endregion ArquivoPage

        #region ListarArquivos
        /// <summary>
        /// Lists stream records for the window inicial to final and works out the page count from
        /// the total the service reports.
        /// </summary>
        public ActionResult ListarArquivosStream(int inicial = 1, int final = 50)
        {
            ViewBag.title = "Listar Arquivos Stream";

            IEnumerable<ImageStreamFileMigracaoDto> lista;
            int total = 0;

            using (Client<IServicoArquivo> cliente = new Client<IServicoArquivo>())
            {
                lista = cliente.Proxy.ListarArquivosStreamMigracao(inicial, final);
                total = cliente.Proxy.ContarArquivosStreamMigracao();
            }

            // range is decimal, so the division below is not integer division. With inicial 1,
            // final 50 and total 120, range is 50, 120 / 50 = 2.4, and Ceiling gives 3 pages.
            // final must be at least inicial: final = inicial - 1 makes range 0, and decimal
            // division by zero throws DivideByZeroException.
            decimal range = final - inicial + 1;

            var pages = (int)Math.Ceiling(total / range);

            // The window bounds, its size, the total and the page count go to the view for its
            // paging.
            ViewBag.pages = pages;
            ViewBag.range = (int)range;
            ViewBag.inicial = inicial;
            ViewBag.final = final;
            ViewBag.total = total;

            return View(lista);
        }
        #endregion

        #region Galleria

        /// <summary>
        /// Returns the Galleria view with no model and no ViewBag data.
        /// </summary>
        public ActionResult Galleria()
        {
            return View();
        }

        #endregion
    }
}
