/*
 * Serves downloadable manual files from a folder in the web app and manages uploads of
 * semicolon-separated sheets, each identified by a sheet number from 1 to 24. An upload is parsed
 * row by row into that sheet's DTO type. The rows are sent one at a time to the document service,
 * and then a status record (user name, month, timestamp, active flag) is written for the load.
 * Later calls list those records month by month for a year, delete a load's rows, or replace them
 * with a new file. Only the user who made the load can delete or replace it. The status record's
 * DataInsercao timestamp ties it to its rows. The controller keeps no state of its own between
 * requests: each action opens its own service client and reads the user from the session.
 */
using Lansazo.AlphaBook.Dominio;
using Lansazo.AlphaBook.Dominio.DTO;
using Lansazo.AlphaBook.Models;
using Lansazo.AlphaBook.Models.Documentos;
using Lansazo.AlphaBook.Models.Home;
using Lansazo.AlphaBook.Servicos.Contratos;
using Resource.Services;
using Resource.Web.Helper;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Web;
using System.Web.Mvc;

namespace Lansazo.AlphaBook.Controllers
{
    /// <summary>
    /// Declares no fields, so every action stands alone. Ownership checks compare the session
    /// user's name and surname, joined by one space, with the NomeUsuario stored in the status
    /// record. ProcessarArquivoCsv writes NomeUsuario in that same format, so the two must stay in
    /// step for delete and replace to work.
    /// </summary>
    public class ArquivosManuaisController : BaseController
    {

        /// <summary>
        /// Request validation is switched off for this action, so filter values containing markup
        /// are bound without the framework rejecting them. The view receives only the folder
        /// listing built by ObterArquivos.
        /// </summary>
        [HttpGet, ValidateInput(false)]
        public ActionResult Index(FiltroDocumentoModel filtro)
        {
            var tipo = filtro.Nivel != null ? filtro.Nivel.Value : 0;

            // The app-relative folder is resolved to a physical path on each request. Download
            // resolves the same folder, so the Ids shown in the list are the ones Download looks
            // up.
            string caminho = Server.MapPath("~/Util/Arquivos");

            // ObterArquivos reads the full contents of every file, so each listing loads every
            // manual into memory, even though the view only needs names and Ids.
            var arquivosManuais = ObterArquivos(caminho);

            using (var client = new Client<IServicoDocumento>())
            {
                var model = new ResultadoArquivosManuais()
                {
                    Documentos = arquivosManuais.ToList()
                };
                // The result is a partial view, so it is meant to be placed inside an existing
                // page rather than served as a full page.
                return PartialView("Index", model);
            }
        }

        /// <summary>
        /// Rebuilds the whole folder listing and picks the file whose numeric name prefix equals
        /// id. For example, a request with id 3 matches a file named "3-Manual.pdf". When several
        /// files share a prefix, the first one after the stable sort in ObterArquivos is returned.
        /// When nothing matches, the action returns null, which MVC turns into an empty response
        /// rather than a 404.
        /// </summary>
        public FileResult Download(int id)
        {
            string caminho = Server.MapPath("~/Util/Arquivos");

            var listaArquivos = ObterArquivos(caminho);

            var arquivo = listaArquivos.FirstOrDefault(a => a.Id == id);

            if (arquivo == null)
                return null;

            // Retorna o arquivo para download
            return File(arquivo.Conteudo, arquivo.TipoMime, arquivo.NomeArquivo);
        }

        /// <summary>
        /// Builds one entry per file directly inside the folder (subfolders are not searched),
        /// sorted by Id. Each file name must start with an integer followed by '-' or by the end of
        /// the name. A single file that breaks this rule makes int.Parse throw, so neither the
        /// listing nor the download works.
        /// </summary>
        private List<ArquivosManuais> ObterArquivos(string caminho)
        {
            var arquivos = new List<ArquivosManuais>();
            // Directory.GetFiles throws if the folder does not exist, and neither caller catches
            // that.
            foreach (var arquivo in Directory.GetFiles(caminho))
            {
                var info = new FileInfo(arquivo);
                // Worked example: "12 - Guia.pdf" splits on '-' into "12 " and " Guia.pdf"; the
                // first part trims to "12", giving Id 12. For "Guia.pdf" there is no '-', so the
                // whole name reaches int.Parse and throws a FormatException.
                int idArquivo = int.Parse(Path.GetFileName(arquivo).Split('-')[0].Trim());
                string nomeArquivo = info.Name;
                // The whole file is read into a byte array, which File() at the download later
                // sends as it is.
                byte[] conteudo = System.IO.File.ReadAllBytes(arquivo);
                // The MIME type is chosen from the extension alone; an unknown extension gets the
                // generic application/octet-stream type.
                string tipoMime = MimeMapping.GetMimeMapping(info.Name);

                arquivos.Add(new ArquivosManuais
                {
                    Id = idArquivo,
                    NomeArquivo = nomeArquivo,
                    Conteudo = conteudo,
                    TipoMime = tipoMime
                });
            }

            // OrderBy is stable, so files with the same Id keep the order in which
            // Directory.GetFiles returned them.
            return arquivos.OrderBy(a => a.Id).ToList();
        }

        [HttpPost]
        public ActionResult ExcluirArquivos(int id, int idStatus)
        {
            using (var client = new Client<IServicoDocumento>())
            {
                // The record is searched for only within the chosen sheet's list. An ID that
                // belongs to another sheet therefore gets "Item não encontrado", just like an ID
                // that does not exist.
                IEnumerable<ArquivosManuaisItens> Lista = client.Proxy.ListarStatus(idStatus);

                // Built in the same "Nome Sobrenome" format that ProcessarArquivoCsv stores in
                // NomeUsuario. The comparison below is exact string equality, so it is
                // case-sensitive and a changed surname no longer matches.
                var usuarioAtual = $"{Sessao.Usuario.Nome} {Sessao.Usuario.Sobrenome}";

                var itemEncontrado = Lista.FirstOrDefault(a => a.ID == id);

                if (itemEncontrado == null)
                {
                    return Json(new { sucesso = false, mensagem = "Item não encontrado" });
                }

                if (itemEncontrado.NomeUsuario == usuarioAtual)
                {

                    try
                    {
                        // Obtém o nome da tabela com base no IdArquivo
                        string nomeTabela;

                        try
                        {
                            // The mapped name comes from the load's IdArquivo, its sheet number,
                            // not from idStatus. Both should name the same sheet, because the
                            // record was found in idStatus's list.
                            nomeTabela = TabelaMapper.GetNomeTabelaPorId(itemEncontrado.IdArquivo);
                        }
                        catch (ArgumentException ex)
                        {
                            // Retorna um JSON com erro caso o mapeamento não seja encontrado
                            return Json(new { sucesso = false, mensagem = ex.Message });
                        }

                        // Rows are matched by the load's DataInsercao, which is the timestamp
                        // ProcessarArquivoCsv wrote when it created the record. If this call
                        // throws, the record stays active and the catch below returns the
                        // service's message.
                        client.Proxy.DeletarArquivosManuais(nomeTabela, itemEncontrado.DataInsercao);

                        // The record is kept but set inactive instead of being removed.
                        // listarDadosArquivosManuais still shows it for its month unless an active
                        // record exists for the same month.
                        var status = false;

                        // This runs only after the row delete has returned. If this update throws,
                        // the rows are already gone and the record still shows as active; the
                        // exception message is returned as the error.
                        client.Proxy.AtualizarStatusArquivosManuais(id, status);

                        return Json(new { sucesso = true, mensagem = "Item excluído com sucesso!" });
                    }
                    catch (Exception ex)
                    {
                        // Any other exception in the delete and update steps is sent to the
                        // browser as its message text, with sucesso false.
                        return Json(new { sucesso = false, mensagem = ex.Message });
                    }
                }
                else
                {
                    // Answer given when the status record exists but was made by a different user
                    // name.
                    return Json(new { sucesso = false, mensagem = "Não é possível excluir este documento. O usuário atual não é o responsável pela inserção do mesmo." });
                }
            }
        }

        [HttpPost]
        public ActionResult EditarArquivos(HttpPostedFileBase arquivoCsv, int id, int idStatus)
        {
            using (var client = new Client<IServicoDocumento>())
            {
                // Only this sheet's records are searched, so the ID must belong to the sheet named
                // by idStatus.
                IEnumerable<ArquivosManuaisItens> Lista = client.Proxy.ListarStatus(idStatus);

                var usuarioAtual = $"{Sessao.Usuario.Nome} {Sessao.Usuario.Sobrenome}";

                var itemEncontrado = Lista.FirstOrDefault(a => a.ID == id);

                if (itemEncontrado == null)
                {
                    return Json(new { sucesso = false, mensagem = "Item não encontrado" });
                }

                if (itemEncontrado.NomeUsuario == usuarioAtual)
                {

                    try
                    {
                        string nomeTabela;

                        try
                        {
                            // The table name found here serves only as a check that the sheet is
                            // mapped. ProcessarArquivoCsv looks it up again before it deletes.
                            nomeTabela = TabelaMapper.GetNomeTabelaPorId(itemEncontrado.IdArquivo);
                        }
                        catch (ArgumentException ex)
                        {
                            // Retorna um JSON com erro caso o mapeamento não seja encontrado
                            return Json(new { sucesso = false, mensagem = ex.Message });
                        }

                        // The old rows are removed by ProcessarArquivoCsv in edit mode, only after the
                        // new file is read and stored, so a file that fails leaves them in place.
                        // ProcessarArquivoCsv reports row errors through its returned JSON, not by
                        // throwing, so the catch below sees only service or stream failures.
                        // The arguments are swapped into ProcessarArquivoCsv's meaning. The sheet
                        // type goes in as the string id, and the status record ID goes in as
                        // idStatus, so its non-zero value switches that method into edit mode. The
                        // original DataInsercao supplies the month and finds the old rows.
                        var resultado = ProcessarArquivoCsv(arquivoCsv, idStatus.ToString(), id, itemEncontrado.DataInsercao) as JsonResult;
                        // A reprocessing that failed is answered with its own JSON.
                        if (!((dynamic)resultado.Data).sucesso)
                            return resultado;
                        // On success the caller gets a fixed message. The JSON built by
                        // ProcessarArquivoCsv is used only to read its sucesso flag.
                        return Json(new { sucesso = true, mensagem = "Item substituido com sucesso!" });
                    }
                    catch (Exception ex)
                    {
                        // Catches exceptions thrown outside ProcessarArquivoCsv's own handler,
                        // such as a failure while reading sucesso from the returned data.
                        return Json(new { sucesso = false, mensagem = ex.Message });
                    }
                }
                else
                {
                    return Json(new { sucesso = false, mensagem = "Não é possível excluir este documento. O usuário atual não é o responsável pela inserção do mesmo." });
                }
            }
        }

        [HttpPost]
        public ActionResult ProcessarArquivoCsv(HttpPostedFileBase arquivoCsv, string id, int idStatus, DateTime date)
        {
            var jaEnviado = true;
            var edicao = false;

            // Any non-zero idStatus, negative values included, turns on edit mode. EditarArquivos
            // always passes the record ID here.
            if (idStatus != 0)
            {
                edicao = true;
            }
            string mesAtualFormatado;
            int numeroDoMes = date.Month;
            // The month is padded to two digits: month 3 becomes "03" and month 11 stays "11".
            // This text is stored as MesInsercao, and listarDadosArquivosManuais parses it back to
            // a number to place the load in its month.
            mesAtualFormatado = numeroDoMes.ToString("D2");

            using (var client = new Client<IServicoDocumento>())
            {
                IEnumerable<ArquivosManuaisItens> Lista = client.Proxy.ListarStatus(id.ToInt());

                // jaEnviado is always false after this block, so the condition below lets every
                // request through to parsing.
                jaEnviado = false;
            }

            if (!jaEnviado | edicao)
            {
                try
                {
                    // Same "Nome Sobrenome" format that the delete and replace owner checks
                    // compare against.
                    var nomeUsuario = Sessao.Usuario.Nome + " " + Sessao.Usuario.Sobrenome;
                    // The session user ID must convert to an int; otherwise Convert.ToInt32 throws
                    // and the outer catch returns the generic processing error.
                    var idUsuario = Convert.ToInt32(Sessao.Usuario.Id);

                    #region arquivo enviado

                    // A missing upload and a zero-byte upload are treated the same and both get
                    // "Nenhum arquivo foi enviado."
                    if (arquivoCsv != null && arquivoCsv.ContentLength > 0)
                    {
                        // The extension check ignores case, so "DADOS.CSV" is accepted.
                        if (Path.GetExtension(arquivoCsv.FileName).ToLower() == ".csv")
                        {

                            // A planilha 1 é lida e gravada inteira por ProcessarPlanilha1, uma
                            // vez; uma linha com erro volta no JSON, e o laço abaixo não acha mais
                            // linhas.
                            if (id == "1" && ProcessarPlanilha1(arquivoCsv) is JsonResult erroPlanilha1)
                                return erroPlanilha1;

                            // This reader is created with default settings: it reads UTF-8 and
                            // honours a byte-order mark. Disposing it also closes the upload's
                            // input stream, which is why it must be the last reader of that
                            // stream.
                            using (var reader = new StreamReader(arquivoCsv.InputStream))
                            {
                                // One list per sheet type. In any request only the list whose
                                // sheet matches id receives items, one per data row, and the
                                // switch after the loop inserts just that list.
                                var listaSecuritizacoes = new List<Dominio.DTO.PlanilhasBI.SecuritizacoesDTO>();
                                var listaAcaoJudicial = new List<Dominio.DTO.PlanilhasBI.AcaoJudicialDTO>();
                                var listaActionPlan = new List<Dominio.DTO.PlanilhasBI.ActionPlanDTO>();
                                var listaAF = new List<Dominio.DTO.PlanilhasBI.AFDTO>();
                                var listaAFSemRegistro = new List<Dominio.DTO.PlanilhasBI.AFSemRegistroDTO>();
                                var listaBancoEmissor = new List<Dominio.DTO.PlanilhasBI.BancoEmissorDTO>();
                                var listaCadastroEmpreendimentos = new List<Dominio.DTO.PlanilhasBI.CadastroEmpreendimentosDTO>();
                                var listaBaseParticipacao = new List<Dominio.DTO.PlanilhasBI.BaseParticipacaoDTO>();
                                var listaCpfCnpj = new List<Dominio.DTO.PlanilhasBI.CpfCnpjDTO>();
                                var listaDadosCadastrais = new List<Dominio.DTO.PlanilhasBI.DadosCadastraisDTO>();
                                var listaDonosCarteira = new List<Dominio.DTO.PlanilhasBI.DonosCarteiraDTO>();
                                var listaGarantias = new List<Dominio.DTO.PlanilhasBI.GarantiasDTO>();
                                var listaIrrevogavelIrretratavel = new List<Dominio.DTO.PlanilhasBI.IrrevogavelIrretratavelDTO>();
                                var listaJundiaiFixa = new List<Dominio.DTO.PlanilhasBI.JundiaiFixaDTO>();
                                var listaPedidosDistrato = new List<Dominio.DTO.PlanilhasBI.PedidosDistratoDTO>();
                                var listaPercentualVendido = new List<Dominio.DTO.PlanilhasBI.PercentualVendidoDTO>();
                                var listaPermutaServicos = new List<Dominio.DTO.PlanilhasBI.PermutaServicosDTO>();
                                var listaPlanoConstrutor = new List<Dominio.DTO.PlanilhasBI.PlanoConstrutorDTO>();
                                var listaRenegociacoes = new List<Dominio.DTO.PlanilhasBI.RenegociacoesDTO>();
                                var listaScoreSerasa = new List<Dominio.DTO.PlanilhasBI.ScoreSerasaDTO>();
                                var listaStatusCobranca = new List<Dominio.DTO.PlanilhasBI.StatusCobrancaDTO>();
                                var listaTipoLote = new List<Dominio.DTO.PlanilhasBI.TipoLoteDTO>();
                                var listaValorM2 = new List<Dominio.DTO.PlanilhasBI.ValorM2DTO>();
                                var listaZTloans = new List<Dominio.DTO.PlanilhasBI.ZTloansDTO>();

                                // The first line is read and discarded as the header row. A file
                                // holding only a header passes through the loop with no rows, so
                                // nothing is inserted, but a new load still gets its status
                                // record.
                                var linha = reader.ReadLine();

                                var linhaAtual = 0;

                                while ((linha = reader.ReadLine()) != null)
                                {
                                    // Fields are split on ';' with no handling of quotes, so a
                                    // value containing ';' shifts every later column. Values keep
                                    // any spaces around them. A row with too few fields throws
                                    // IndexOutOfRangeException, which the sheet's catch turns into
                                    // a row error.
                                    var campos = linha.Split(';');
                                    linhaAtual++;

                                    #region planilha 1

                                    // Each sheet has its own try block, but only the block whose
                                    // id matches does any work. A failure in any row aborts the
                                    // whole request before anything is inserted, because inserts
                                    // only happen after the loop ends.
                                    // A planilha 1 já foi lida e gravada por ProcessarPlanilha1,
                                    // antes deste laço.

                                    #endregion

                                    #region planilha 2

                                    try
                                    {
                                        // Numeric columns go through ToInt, and date columns go
                                        // through ParseDateOrDefault. That helper never throws, so
                                        // a badly written date never rejects a row; it is stored
                                        // as the fallback date instead.
                                        if (id == "2")
                                        {
                                            var obj = new Dominio.DTO.PlanilhasBI.AcaoJudicialDTO
                                            {
                                                IdPlanilha = id.ToInt(),
                                                Considerar = campos[0].ToInt(),
                                                CodigoCliente = campos[1],
                                                TipoAcao = campos[2],
                                                DataCitacao = ParseDateOrDefault(campos[3]),
                                                MesBase = ParseDateOrDefault(campos[6]),
                                                StatusAcao = campos[4],
                                                TipoAcao2 = campos[5],
                                                DataEncerramento = ParseDateOrDefault(campos[6]),
                                                MaiorCitacao = campos[7].ToInt(),
                                                Localizado = campos[8].ToInt(),
                                                QtdeAcoesCliente = campos[9].ToInt(),
                                                OrdemPriorizacao = campos[10].ToInt(),
                                                UsuarioId = idUsuario,
                                                DataCarga = DateTime.Now
                                            };
                                            listaAcaoJudicial.Add(obj);
                                        }

                                    }
                                    catch (Exception e)
                                    {
                                        // The message carries only the row number, not the
                                        // exception detail, and is returned before any row of the
                                        // file has been inserted.
                                        return Json(new { sucesso = false, mensagem = $"Problema na linha {linhaAtual}, favor verificar!." });
                                    }

                                    #endregion

                                    #region planilha 3

                                    try
                                    {
                                        if (id == "3")
                                        {
                                            // Apart from the sheet number, every field here is
                                            // kept as text, MesInicio included. The only way a row
                                            // can fail is by having fewer than six fields.
                                            var obj = new Dominio.DTO.PlanilhasBI.ActionPlanDTO
                                            {
                                                IdPlanilha = id.ToInt(),
                                                Divisao = campos[0],
                                                Unidade = campos[1],
                                                CodigoCliente = campos[2],
                                                ProjetoFinanceiro = campos[3],
                                                NomeActionPlan = campos[4],
                                                MesInicio = campos[5],
                                                UsuarioId = idUsuario,
                                                DataCarga = DateTime.Now
                                            };
                                            listaActionPlan.Add(obj);
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        return Json(new { sucesso = false, mensagem = $"Problema na linha {linhaAtual}, favor verificar!." });
                                    }

                                    #endregion

                                    #region planilha 4

                                    try
                                    {
                                        if (id == "4")
                                        {
                                            // Sheets 4 and 5 read the same four text columns and
                                            // differ only in their DTO type and their insert call.
                                            // Extra trailing columns are ignored here, as they are
                                            // in every sheet.
                                            var obj = new Dominio.DTO.PlanilhasBI.AFDTO
                                            {
                                                IdPlanilha = id.ToInt(),
                                                Divisao = campos[0],
                                                Unidade = campos[1],
                                                CodigoCliente = campos[2],
                                                ProjetoFinanceiro = campos[3],
                                                UsuarioId = idUsuario,
                                                DataCarga = DateTime.Now
                                            };
                                            listaAF.Add(obj);
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        return Json(new { sucesso = false, mensagem = $"Problema na linha {linhaAtual}, favor verificar!." });
                                    }

                                    #endregion

                                    #region planilha 5

                                    try
                                    {
                                        if (id == "5")
                                        {
                                            var obj = new Dominio.DTO.PlanilhasBI.AFSemRegistroDTO
                                            {
                                                IdPlanilha = id.ToInt(),
                                                Divisao = campos[0],
                                                Unidade = campos[1],
                                                CodigoCliente = campos[2],
                                                ProjetoFinanceiro = campos[3],
                                                UsuarioId = idUsuario,
                                                DataCarga = DateTime.Now
                                            };
                                            listaAFSemRegistro.Add(obj);
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        return Json(new { sucesso = false, mensagem = $"Problema na linha {linhaAtual}, favor verificar!." });
                                    }

                                    #endregion

                                    #region planilha 6

                                    try
                                    {
                                        if (id == "6")
                                        {
                                            // Three text columns are required; as with other
                                            // all-text sheets, only a short row can be rejected.
                                            var obj = new Dominio.DTO.PlanilhasBI.BancoEmissorDTO
                                            {
                                                IdPlanilha = id.ToInt(),
                                                Divisao = campos[0],
                                                Banco = campos[1],
                                                Dono = campos[2],
                                                UsuarioId = idUsuario,
                                                DataCarga = DateTime.Now
                                            };
                                            listaBancoEmissor.Add(obj);
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        return Json(new { sucesso = false, mensagem = $"Problema na linha {linhaAtual}, favor verificar!." });
                                    }

                                    #endregion

                                    #region planilha 7

                                    try
                                    {
                                        if (id == "7")
                                        {
                                            // Both date columns go through ParseDateOrDefault,
                                            // while Entregue stays as free text. A row needs at
                                            // least nine fields.
                                            var obj = new Dominio.DTO.PlanilhasBI.CadastroEmpreendimentosDTO
                                            {
                                                IdPlanilha = id.ToInt(),
                                                Divisao = campos[0],
                                                Empreendimento = campos[1],
                                                Regiao = campos[2],
                                                Tipo = campos[3],
                                                ClusterComercial = campos[4],
                                                DataLancamento = ParseDateOrDefault(campos[5]),
                                                DataEntrega = ParseDateOrDefault(campos[6]),
                                                Entregue = campos[7],
                                                Anotacoes = campos[8],
                                                UsuarioId = idUsuario,
                                                DataCarga = DateTime.Now
                                            };
                                            listaCadastroEmpreendimentos.Add(obj);
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        return Json(new { sucesso = false, mensagem = $"Problema na linha {linhaAtual}, favor verificar!." });
                                    }

                                    #endregion

                                    #region planilha 8

                                    try
                                    {
                                        if (id == "8")
                                        {
                                            // A row needs at least 22 fields, up to index 21;
                                            // index 6 is not read, but the column must still be
                                            // present so the later positions line up.
                                            // Convert.ToDecimal parses with the server's current
                                            // culture, so which character counts as the decimal
                                            // separator depends on that culture. A value it cannot
                                            // parse throws FormatException and rejects the row.
                                            var obj = new Dominio.DTO.PlanilhasBI.BaseParticipacaoDTO
                                            {
                                                IdPlanilha = id.ToInt(),
                                                Ref = campos[0],
                                                Empr = campos[1],
                                                UEc = campos[2],
                                                NumeroUnidadeEconomica = campos[3],
                                                Prumada = campos[4],
                                                TipoEdificio = campos[5].ToInt(),
                                                UnidResid = campos[7].ToInt(),
                                                Unidade = campos[8],
                                                CodigoJDERI = campos[9],
                                                Metragem = Convert.ToDecimal(campos[10]),
                                                Torre = campos[11].ToInt(),
                                                NomeTorre = campos[12],
                                                GestaoImobiliaria = campos[13],
                                                PermutaFinanceira = campos[14],
                                                Edificio = campos[15],
                                                StatusUnidade = campos[16],
                                                FatorApropriacao = Convert.ToDecimal(campos[17]),
                                                ParticipacaoSocio = Convert.ToDecimal(campos[18]),
                                                ParticipacaoParceiro = Convert.ToDecimal(campos[19]),
                                                ParticipacaoAUSA = Convert.ToDecimal(campos[20]),
                                                TipoUnidadeVenda = campos[21],
                                                UsuarioId = idUsuario,
                                                DataCarga = DateTime.Now
                                            };
                                            listaBaseParticipacao.Add(obj);
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        return Json(new { sucesso = false, mensagem = $"Problema na linha {linhaAtual}, favor verificar!." });
                                    }

                                    #endregion

                                    #region planilha 9

                                    try
                                    {
                                        if (id == "9")
                                        {
                                            // The client code column must be numeric for ToInt;
                                            // the CPF/CNPJ value is kept as text, exactly as
                                            // written in the file.
                                            var obj = new Dominio.DTO.PlanilhasBI.CpfCnpjDTO
                                            {
                                                IdPlanilha = id.ToInt(),
                                                CodigoClienteKNA = campos[0].ToInt(),
                                                CpfCnpjKNA = campos[1],
                                                NomeCliente = campos[2],
                                                UsuarioId = idUsuario,
                                                DataCarga = DateTime.Now
                                            };
                                            listaCpfCnpj.Add(obj);
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        return Json(new { sucesso = false, mensagem = $"Problema na linha {linhaAtual}, favor verificar!." });
                                    }

                                    #endregion

                                    #region planilha 10

                                    try
                                    {
                                        if (id == "10")
                                        {
                                            // CodigoCliente is numeric here, unlike most sheets
                                            // where the client code stays text. The two income
                                            // columns are stored as text without numeric parsing.
                                            var obj = new Dominio.DTO.PlanilhasBI.DadosCadastraisDTO
                                            {
                                                IdPlanilha = id.ToInt(),
                                                CodigoCliente = campos[0].ToInt(),
                                                Aniversario = ParseDateOrDefault(campos[1]),
                                                CEP = campos[2],
                                                Cidade = campos[3],
                                                Estado = campos[4],
                                                Sexo = campos[5],
                                                Ocupacao = campos[6],
                                                RendaFormal = campos[7],
                                                RenfaInformal = campos[8],
                                                EstadoCivil = campos[9],
                                                UsuarioId = idUsuario,
                                                DataCarga = DateTime.Now
                                            };
                                            listaDadosCadastrais.Add(obj);
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        return Json(new { sucesso = false, mensagem = $"Problema na linha {linhaAtual}, favor verificar!." });
                                    }

                                    #endregion

                                    #region planilha 11

                                    try
                                    {
                                        if (id == "11")
                                        {
                                            // Seven columns are required; MesBase is the only one
                                            // converted, and it goes through the non-throwing date
                                            // helper.
                                            var obj = new Dominio.DTO.PlanilhasBI.DonosCarteiraDTO
                                            {
                                                IdPlanilha = id.ToInt(),
                                                Divisao = campos[0],
                                                Unidade = campos[1],
                                                CodigoCliente = campos[2],
                                                ProjetoFinanceiro = campos[3],
                                                MesBase = ParseDateOrDefault(campos[4]),
                                                DonoCarteira = campos[5],
                                                Segmento = campos[6],
                                                UsuarioId = idUsuario,
                                                DataCarga = DateTime.Now
                                            };
                                            listaDonosCarteira.Add(obj);
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        return Json(new { sucesso = false, mensagem = $"Problema na linha {linhaAtual}, favor verificar!." });
                                    }

                                    #endregion

                                    #region planilha 12

                                    try
                                    {
                                        if (id == "12")
                                        {
                                            // With only one date column and two text columns, a
                                            // row is rejected only when it has fewer than three
                                            // fields.
                                            var obj = new Dominio.DTO.PlanilhasBI.GarantiasDTO
                                            {
                                                IdPlanilha = id.ToInt(),
                                                Divisao = campos[0],
                                                Operacao = campos[1],
                                                MesBase = ParseDateOrDefault(campos[2]),
                                                UsuarioId = idUsuario,
                                                DataCarga = DateTime.Now
                                            };
                                            listaGarantias.Add(obj);
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        return Json(new { sucesso = false, mensagem = $"Problema na linha {linhaAtual}, favor verificar!." });
                                    }

                                    #endregion

                                    #region planilha 13

                                    try
                                    {
                                        if (id == "13")
                                        {
                                            var obj = new Dominio.DTO.PlanilhasBI.IrrevogavelIrretratavelDTO
                                            {
                                                IdPlanilha = id.ToInt(),
                                                Divisao = campos[0],
                                                Unidade = campos[1],
                                                CodigoCliente = campos[2],
                                                ProjetoFinanceiro = campos[3],
                                                MesBase = ParseDateOrDefault(campos[4]),
                                                UsuarioId = idUsuario,
                                                DataCarga = DateTime.Now
                                            };
                                            listaIrrevogavelIrretratavel.Add(obj);
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        return Json(new { sucesso = false, mensagem = $"Problema na linha {linhaAtual}, favor verificar!." });
                                    }

                                    #endregion

                                    #region planilha 14

                                    try
                                    {
                                        if (id == "14")
                                        {
                                            // Only the first two fields are read, so any row with
                                            // at least two fields is accepted.
                                            var obj = new Dominio.DTO.PlanilhasBI.JundiaiFixaDTO
                                            {
                                                IdPlanilha = id.ToInt(),
                                                Divisao = campos[0],
                                                Unidade = campos[1],
                                                UsuarioId = idUsuario,
                                                DataCarga = DateTime.Now
                                            };
                                            listaJundiaiFixa.Add(obj);
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        return Json(new { sucesso = false, mensagem = $"Problema na linha {linhaAtual}, favor verificar!." });
                                    }

                                    #endregion

                                    #region planilha 15

                                    try
                                    {
                                        if (id == "15")
                                        {
                                            var obj = new Dominio.DTO.PlanilhasBI.PedidosDistratoDTO
                                            {
                                                IdPlanilha = id.ToInt(),
                                                Divisao = campos[0],
                                                Unidade = campos[1],
                                                CodigoCliente = campos[2],
                                                ProjetoFinanceiro = campos[3],
                                                MesBase = ParseDateOrDefault(campos[4]),
                                                UsuarioId = idUsuario,
                                                DataCarga = DateTime.Now
                                            };
                                            listaPedidosDistrato.Add(obj);
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        return Json(new { sucesso = false, mensagem = $"Problema na linha {linhaAtual}, favor verificar!." });
                                    }

                                    #endregion

                                    #region planilha 16

                                    try
                                    {
                                        if (id == "16")
                                        {
                                            // The percentage uses the same culture-dependent
                                            // decimal parsing as the other decimal columns. A
                                            // blank value also throws here, because
                                            // Convert.ToDecimal rejects an empty string.
                                            var obj = new Dominio.DTO.PlanilhasBI.PercentualVendidoDTO
                                            {
                                                IdPlanilha = id.ToInt(),
                                                Divisao = campos[0],
                                                PercentVendido = Convert.ToDecimal(campos[1]),
                                                MesBase = ParseDateOrDefault(campos[2]),
                                                UsuarioId = idUsuario,
                                                DataCarga = DateTime.Now
                                            };
                                            listaPercentualVendido.Add(obj);
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        return Json(new { sucesso = false, mensagem = $"Problema na linha {linhaAtual}, favor verificar!." });
                                    }

                                    #endregion

                                    #region planilha 17

                                    try
                                    {
                                        if (id == "17")
                                        {
                                            var obj = new Dominio.DTO.PlanilhasBI.PermutaServicosDTO
                                            {
                                                IdPlanilha = id.ToInt(),
                                                Divisao = campos[0],
                                                Unidade = campos[1],
                                                UsuarioId = idUsuario,
                                                DataCarga = DateTime.Now
                                            };
                                            listaPermutaServicos.Add(obj);
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        return Json(new { sucesso = false, mensagem = $"Problema na linha {linhaAtual}, favor verificar!." });
                                    }

                                    #endregion

                                    #region planilha 18

                                    try
                                    {
                                        if (id == "18")
                                        {
                                            var obj = new Dominio.DTO.PlanilhasBI.PlanoConstrutorDTO
                                            {
                                                IdPlanilha = id.ToInt(),
                                                Divisao = campos[0],
                                                Unidade = campos[1],
                                                CodigoCliente = campos[2],
                                                MesBase = ParseDateOrDefault(campos[3]),
                                                UsuarioId = idUsuario,
                                                DataCarga = DateTime.Now
                                            };
                                            listaPlanoConstrutor.Add(obj);
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        return Json(new { sucesso = false, mensagem = $"Problema na linha {linhaAtual}, favor verificar!." });
                                    }

                                    #endregion

                                    #region planilha 19

                                    try
                                    {
                                        if (id == "19")
                                        {
                                            // QtdeRenegociacoes must be numeric for ToInt;
                                            // UltimaRenegociacao stays as text, even if it holds a
                                            // date.
                                            var obj = new Dominio.DTO.PlanilhasBI.RenegociacoesDTO
                                            {
                                                IdPlanilha = id.ToInt(),
                                                Divisao = campos[0],
                                                Unidade = campos[1],
                                                CodigoCliente = campos[2],
                                                ProjetoFinanceiro = campos[3],
                                                MesBase = ParseDateOrDefault(campos[4]),
                                                QtdeRenegociacoes = campos[5].ToInt(),
                                                UltimaRenegociacao = campos[6],
                                                UsuarioId = idUsuario,
                                                DataCarga = DateTime.Now
                                            };
                                            listaRenegociacoes.Add(obj);
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        return Json(new { sucesso = false, mensagem = $"Problema na linha {linhaAtual}, favor verificar!." });
                                    }

                                    #endregion

                                    #region planilha 20

                                    try
                                    {
                                        if (id == "20")
                                        {
                                            // Score is kept as text, so non-numeric values are
                                            // accepted unchanged.
                                            var obj = new Dominio.DTO.PlanilhasBI.ScoreSerasaDTO
                                            {
                                                IdPlanilha = id.ToInt(),
                                                Divisao = campos[0],
                                                Unidade = campos[1],
                                                CodigoCliente = campos[2],
                                                ProjetoFinanceiro = campos[3],
                                                MesBase = ParseDateOrDefault(campos[4]),
                                                Score = campos[5],
                                                UsuarioId = idUsuario,
                                                DataCarga = DateTime.Now
                                            };
                                            listaScoreSerasa.Add(obj);
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        return Json(new { sucesso = false, mensagem = $"Problema na linha {linhaAtual}, favor verificar!." });
                                    }

                                    #endregion

                                    #region planilha 21

                                    try
                                    {
                                        if (id == "21")
                                        {
                                            var obj = new Dominio.DTO.PlanilhasBI.StatusCobrancaDTO
                                            {
                                                IdPlanilha = id.ToInt(),
                                                Divisao = campos[0],
                                                Unidade = campos[1],
                                                CodigoCliente = campos[2],
                                                ProjetoFinanceiro = campos[3],
                                                MesBase = ParseDateOrDefault(campos[4]),
                                                StatusCobranca = campos[5],
                                                UsuarioId = idUsuario,
                                                DataCarga = DateTime.Now
                                            };
                                            listaStatusCobranca.Add(obj);
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        return Json(new { sucesso = false, mensagem = $"Problema na linha {linhaAtual}, favor verificar!." });
                                    }

                                    #endregion

                                    #region planilha 22

                                    try
                                    {
                                        if (id == "22")
                                        {
                                            // Three text columns; no conversion can fail apart
                                            // from missing fields.
                                            var obj = new Dominio.DTO.PlanilhasBI.TipoLoteDTO
                                            {
                                                IdPlanilha = id.ToInt(),
                                                Divisao = campos[0],
                                                Unidade = campos[1],
                                                TipoLote = campos[2],
                                                UsuarioId = idUsuario,
                                                DataCarga = DateTime.Now
                                            };
                                            listaTipoLote.Add(obj);
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        return Json(new { sucesso = false, mensagem = $"Problema na linha {linhaAtual}, favor verificar!." });
                                    }

                                    #endregion

                                    #region planilha 23

                                    try
                                    {
                                        if (id == "23")
                                        {
                                            // Same layout as sheet 16: a division, one
                                            // culture-parsed decimal, and a month date.
                                            var obj = new Dominio.DTO.PlanilhasBI.ValorM2DTO
                                            {
                                                IdPlanilha = id.ToInt(),
                                                Divisao = campos[0],
                                                ValorM2 = Convert.ToDecimal(campos[1]),
                                                MesBase = ParseDateOrDefault(campos[2]),
                                                UsuarioId = idUsuario,
                                                DataCarga = DateTime.Now
                                            };
                                            listaValorM2.Add(obj);
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        return Json(new { sucesso = false, mensagem = $"Problema na linha {linhaAtual}, favor verificar!." });
                                    }

                                    #endregion

                                    #region planilha 24

                                    try
                                    {
                                        if (id == "24")
                                        {
                                            // A row needs at least 69 fields, up to index 68;
                                            // indexes 6 and 11 are not read but must exist. More
                                            // than thirty columns go through Convert.ToDecimal, so
                                            // an empty cell in any of them rejects the whole row,
                                            // while the date columns fall back silently.
                                            var obj = new Dominio.DTO.PlanilhasBI.ZTloansDTO
                                            {
                                                IdPlanilha = id.ToInt(),
                                                DocSD = campos[0],
                                                Cliente = campos[1].ToInt(),
                                                NomeCliente = campos[2],
                                                Marcacao = campos[3],
                                                Empresa = campos[4],
                                                Divisao = campos[5],
                                                UF = campos[7],
                                                Torre = campos[8],
                                                Unidade = campos[9],
                                                Regiao = campos[10],
                                                Sequencia = campos[12],
                                                DataCalc = ParseDateOrDefault(campos[13]),
                                                DataDistr = ParseDateOrDefault(campos[14]),
                                                DataVenda = ParseDateOrDefault(campos[15]),
                                                IndCorr = campos[16],
                                                PercVendido = Convert.ToDecimal(campos[17]),
                                                PercDev = Convert.ToDecimal(campos[18]),
                                                PercGaf = Convert.ToDecimal(campos[19]),
                                                PagoBA = campos[20],
                                                PagoBA2 = campos[21],
                                                ValorV = Convert.ToDecimal(campos[22]),
                                                ValorV2 = Convert.ToDecimal(campos[23]),
                                                ValorPlan = Convert.ToDecimal(campos[24]),
                                                ValorPlan2 = Convert.ToDecimal(campos[25]),
                                                ValorCont = Convert.ToDecimal(campos[26]),
                                                ValorCont2 = Convert.ToDecimal(campos[27]),
                                                ValorReve = Convert.ToDecimal(campos[28]),
                                                ValorReve2 = Convert.ToDecimal(campos[29]),
                                                TotalPago = Convert.ToDecimal(campos[30]),
                                                TotalPago2 = Convert.ToDecimal(campos[31]),
                                                ValorReti = Convert.ToDecimal(campos[32]),
                                                ValorReti2 = Convert.ToDecimal(campos[33]),
                                                ValorDe = Convert.ToDecimal(campos[34]),
                                                ValorDe2 = Convert.ToDecimal(campos[35]),
                                                Receita = Convert.ToDecimal(campos[36]),
                                                Receita2 = Convert.ToDecimal(campos[37]),
                                                ValorAR = Convert.ToDecimal(campos[38]),
                                                ValorAR2 = Convert.ToDecimal(campos[39]),
                                                ValorAcor = Convert.ToDecimal(campos[40]),
                                                ValorD = Convert.ToDecimal(campos[41]),
                                                PagadorCA = campos[42],
                                                IPTU = Convert.ToDecimal(campos[43]),
                                                SitIPTU = campos[44],
                                                Condominio = Convert.ToDecimal(campos[45]),
                                                Situacao = campos[46],
                                                FormaPagamento = campos[47],
                                                Perm = campos[48],
                                                Empreendimento = campos[49],
                                                Torre2 = campos[50],
                                                Apartamento = campos[51],
                                                Aprovacao1 = campos[52],
                                                AprovacaoDT = ParseDateOrDefault(campos[53]),
                                                Aprovacao = campos[54],
                                                AprovacaoDT1 = ParseDateOrDefault(campos[55]),
                                                FeitoPor = campos[56],
                                                Status = campos[57],
                                                SitProc = campos[58],
                                                DataInicio = ParseDateOrDefault(campos[59]),
                                                ValoresVE = Convert.ToDecimal(campos[60]),
                                                ValoresA = Convert.ToDecimal(campos[61]),
                                                DataIUltimaPar = ParseDateOrDefault(campos[62]),
                                                VlDistra = Convert.ToDecimal(campos[63]),
                                                DocVRev = campos[64],
                                                RevMonet = campos[65],
                                                motivoDe = campos[66],
                                                TextoM = campos[67],
                                                DataDistrato = ParseDateOrDefault(campos[68]),
                                                UsuarioId = idUsuario,
                                                DataCarga = DateTime.Now
                                            };
                                            listaZTloans.Add(obj);
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        return Json(new { sucesso = false, mensagem = $"Problema na linha {linhaAtual}, favor verificar!." });
                                    }

                                    #endregion

                                }

                                // Holds the single status record written for a new load; it is a
                                // list because InserirDadosStatus takes a collection.
                                var listaDados = new List<ArquivosManuaisItens>();

                                // The switch runs only once every data row has parsed. A sheet
                                // number outside "1" to "24" matches no case and inserts nothing;
                                // for a new load it still records a status entry. Each case opens
                                // its own client and makes one service call per row, so an
                                // exception partway through goes to the outer catch and no status
                                // record is written.
                                switch (id)
                                {
                                    case "1":
                                        using (var client = new Client<IServicoDocumento>())
                                        {
                                            foreach (var item in listaSecuritizacoes)
                                            {
                                                // listaSecuritizacoes is never filled in this
                                                // method, because sheet 1 is stored inside
                                                // ProcessarPlanilha1.
                                                client.Proxy.InserirlistaSecuritizacoes(item);
                                            }
                                        }
                                        break;
                                    // Sheets 2 to 24 follow one pattern: a case label equal to the
                                    // sheet number, the list filled in the loop, and that sheet's
                                    // own insert method.
                                    case "2":
                                        using (var client = new Client<IServicoDocumento>())
                                        {
                                            foreach (var item in listaAcaoJudicial)
                                            {
                                                client.Proxy.InserirlistaAcaoJudicial(item);
                                            }
                                        }
                                        break;
                                    case "3":
                                        using (var client = new Client<IServicoDocumento>())
                                        {
                                            foreach (var item in listaActionPlan)
                                            {
                                                client.Proxy.InserirlistaActionPlan(item);
                                            }
                                        }
                                        break;
                                    case "4":
                                        using (var client = new Client<IServicoDocumento>())
                                        {
                                            foreach (var item in listaAF)
                                            {
                                                client.Proxy.InserirlistaAF(item);
                                            }
                                        }
                                        break;
                                    case "5":
                                        using (var client = new Client<IServicoDocumento>())
                                        {
                                            foreach (var item in listaAFSemRegistro)
                                            {
                                                client.Proxy.InserirAFSemRegistro(item);
                                            }
                                        }
                                        break;
                                    case "6":
                                        using (var client = new Client<IServicoDocumento>())
                                        {
                                            foreach (var item in listaBancoEmissor)
                                            {
                                                client.Proxy.InserirlistaBancoEmissor(item);
                                            }
                                        }
                                        break;
                                    case "7":
                                        using (var client = new Client<IServicoDocumento>())
                                        {
                                            foreach (var item in listaCadastroEmpreendimentos)
                                            {
                                                client.Proxy.InserirCadastroEmpreendimentos(item);
                                            }
                                        }
                                        break;
                                    case "8":
                                        using (var client = new Client<IServicoDocumento>())
                                        {
                                            foreach (var item in listaBaseParticipacao)
                                            {
                                                client.Proxy.InserirBaseParticipacao(item);
                                            }
                                        }
                                        break;
                                    case "9":
                                        using (var client = new Client<IServicoDocumento>())
                                        {
                                            foreach (var item in listaCpfCnpj)
                                            {
                                                client.Proxy.InserirlistaCpfCnpj(item);
                                            }
                                        }
                                        break;
                                    case "10":
                                        using (var client = new Client<IServicoDocumento>())
                                        {
                                            foreach (var item in listaDadosCadastrais)
                                            {
                                                client.Proxy.InserirlistaDadosCadastrais(item);
                                            }
                                        }
                                        break;
                                    case "11":
                                        using (var client = new Client<IServicoDocumento>())
                                        {
                                            foreach (var item in listaDonosCarteira)
                                            {
                                                client.Proxy.InserirlistaDonosCarteira(item);
                                            }
                                        }
                                        break;
                                    case "12":
                                        using (var client = new Client<IServicoDocumento>())
                                        {
                                            foreach (var item in listaGarantias)
                                            {
                                                client.Proxy.InserirlistaGarantias(item);
                                            }
                                        }
                                        break;
                                    case "13":
                                        using (var client = new Client<IServicoDocumento>())
                                        {
                                            foreach (var item in listaIrrevogavelIrretratavel)
                                            {
                                                client.Proxy.InserirlistaIrrevogavelIrretratavel(item);
                                            }
                                        }
                                        break;
                                    case "14":
                                        using (var client = new Client<IServicoDocumento>())
                                        {
                                            foreach (var item in listaJundiaiFixa)
                                            {
                                                client.Proxy.InserirJundiaiFixa(item);
                                            }
                                        }
                                        break;
                                    case "15":
                                        using (var client = new Client<IServicoDocumento>())
                                        {
                                            foreach (var item in listaPedidosDistrato)
                                            {
                                                client.Proxy.InserirlistaPedidosDistrato(item);
                                            }
                                        }
                                        break;
                                    case "16":
                                        using (var client = new Client<IServicoDocumento>())
                                        {
                                            foreach (var item in listaPercentualVendido)
                                            {
                                                client.Proxy.InserirlistaPercentualVendido(item);
                                            }
                                        }
                                        break;
                                    case "17":
                                        using (var client = new Client<IServicoDocumento>())
                                        {
                                            foreach (var item in listaPermutaServicos)
                                            {
                                                client.Proxy.InserirlistaPermutaServicos(item);
                                            }
                                        }
                                        break;
                                    case "18":
                                        using (var client = new Client<IServicoDocumento>())
                                        {
                                            foreach (var item in listaPlanoConstrutor)
                                            {
                                                client.Proxy.InserirlistaPlanoConstrutor(item);
                                            }
                                        }
                                        break;
                                    case "19":
                                        using (var client = new Client<IServicoDocumento>())
                                        {
                                            foreach (var item in listaRenegociacoes)
                                            {
                                                client.Proxy.InserirlistaRenegociacoes(item);
                                            }
                                        }
                                        break;
                                    case "20":
                                        using (var client = new Client<IServicoDocumento>())
                                        {
                                            foreach (var item in listaScoreSerasa)
                                            {
                                                client.Proxy.InserirlistaScoreSerasa(item);
                                            }
                                        }
                                        break;
                                    case "21":
                                        using (var client = new Client<IServicoDocumento>())
                                        {
                                            foreach (var item in listaStatusCobranca)
                                            {
                                                client.Proxy.InserirlistaStatusCobranca(item);
                                            }
                                        }
                                        break;
                                    case "22":
                                        using (var client = new Client<IServicoDocumento>())
                                        {
                                            foreach (var item in listaTipoLote)
                                            {
                                                client.Proxy.InserirlistaTipoLote(item);
                                            }
                                        }
                                        break;
                                    case "23":
                                        using (var client = new Client<IServicoDocumento>())
                                        {
                                            foreach (var item in listaValorM2)
                                            {
                                                client.Proxy.InserirlistaValorM2(item);
                                            }
                                        }
                                        break;
                                    case "24":
                                        using (var client = new Client<IServicoDocumento>())
                                        {
                                            foreach (var item in listaZTloans)
                                            {
                                                client.Proxy.InserirlistaZTloans(item);
                                            }
                                        }
                                        break;
                                }

                                // The status record is written only after every row insert has
                                // succeeded. A new load gets Status true and DataInsercao equal to
                                // the day of date at the time of the upload, so it keeps the year of
                                // the month it refers to; that timestamp is what later delete and
                                // replace calls use to find its rows.
                                if (!edicao)
                                {
                                    // DataInsercao combines the calendar day of date with the
                                    // current time of day. If date is midnight on some day and the
                                    // upload runs at 14:30:05, the stored value is that day at
                                    // 14:30:05. IdArquivo records the sheet number that
                                    // ExcluirArquivos later maps to a table. NomeArquivo is the
                                    // name the browser sent with the upload.
                                    listaDados.Add(new ArquivosManuaisItens
                                    {
                                        IdArquivo = id.ToInt(),
                                        NomeArquivo = arquivoCsv.FileName,
                                        NomeUsuario = nomeUsuario,
                                        DataInsercao = date.Date + DateTime.Now.TimeOfDay,
                                        MesInsercao = mesAtualFormatado,
                                        Status = true
                                    });

                                    using (var client = new Client<IServicoDocumento>())
                                    {
                                        // This is the only write that creates a status record;
                                        // edit mode reuses the existing one instead.
                                        client.Proxy.InserirDadosStatus(listaDados);
                                    }
                                }
                                else
                                {
                                    // In edit mode the old rows of the load (DataCarga equal to its
                                    // DataInsercao, in date) are deleted now that the new rows are
                                    // stored, and the existing status record is switched back to
                                    // true. Its DataInsercao is kept, so later deletes still find
                                    // the rows by the original timestamp.
                                    var status = true;
                                    using (var client = new Client<IServicoDocumento>())
                                    {
                                        // Here id is the sheet number and date is the original
                                        // DataInsercao passed in by EditarArquivos. If the sheet
                                        // has no table mapping, the ArgumentException reaches the
                                        // outer catch after the new rows have already been
                                        // inserted.
                                        client.Proxy.DeletarArquivosManuais(TabelaMapper.GetNomeTabelaPorId(id.ToInt()), date);
                                        // idStatus is the status record ID in edit mode, so this
                                        // update reactivates the record being replaced.
                                        client.Proxy.AtualizarStatusArquivosManuais(idStatus, status);
                                    }

                                }

                                // EditarArquivos reads only the sucesso flag from this result; the
                                // listaSecuritizacoes member is serialized as it stands.
                                return Json(new { sucesso = true, listaSecuritizacoes });

                            }
                        }
                        else
                        {
                            // Files whose extension, ignoring case, is not .csv are rejected
                            // before any reading.
                            return Json(new { sucesso = false, mensagem = "Formato de arquivo inválido." });
                        }
                    }
                    else
                    {
                        return Json(new { sucesso = false, mensagem = "Nenhum arquivo foi enviado." });
                    }
                    #endregion
                }
                catch (Exception ex)
                {
                    // Unlike row errors, this response carries the exception message in the erro
                    // field. It covers session conversion failures, service call failures and
                    // mapping failures in edit mode.
                    return Json(new { sucesso = false, mensagem = "Erro ao processar o arquivo.", erro = ex.Message });
                }
            }
            else
            {
                return Json(new { sucesso = false, mensagem = "O arquivo já foi enviado anteriormente." });
            }
        }

        /// <summary>
        /// Parses with DateTime.TryParse, which follows the server's current culture. Null, empty,
        /// or unreadable text gets a fixed fallback built from the literal below instead of an
        /// exception, so callers can assign the result without a guard.
        /// </summary>
        private static DateTime ParseDateOrDefault(string dateString)
        {
            if (DateTime.TryParse(dateString, out DateTime parsedDate))
            {
                return parsedDate;
            }
            return Convert.ToDateTime("01/01/1753");
        }

        /// <summary>
        /// Id is the sheet number and Data is a year as text. The result always has exactly twelve
        /// entries, one per month, taken from the stored status records or filled with
        /// placeholders. It is returned as JSON ordered by month.
        /// </summary>
        public JsonResult listarDadosArquivosManuais(int Id, string Data)
        {
            using (var client = new Client<IServicoDocumento>())
            {
                // Every status record of the sheet is fetched and filtering happens in memory, so
                // the cost grows with all the years ever loaded.
                var Lista = client.Proxy.ListarStatus(Id).ToList();

                // The year comes from ToInt on the text. A value that is not a valid year, such as
                // 0, makes the DateTime constructor below throw for the first month with no
                // record.
                var anoFiltro = Data.ToInt();

                // The year filter uses DataInsercao, which carries the year of the month the load
                // refers to (ProcessarArquivoCsv), and the month match below uses MesInsercao.
                var listaFiltrada = Lista
                                    .Where(item => item.DataInsercao.Year == anoFiltro)
                                    .ToList();

                // Lista para armazenar os resultados
                var resultadoCompleto = new List<ArquivosManuaisItens>();

                // Percorre todos os 12 meses
                for (int mes = 1; mes <= 12; mes++)
                {
                    // When several records share a month, an active one (Status true) wins over the
                    // ones deleted with Status false; among them, the first one returned by the service.
                    var item = listaFiltrada.Where(a => a.MesInsercao.ToInt() == mes).OrderByDescending(a => a.Status).FirstOrDefault();

                    // Only six fields are copied into the response, so IdArquivo is not sent. The
                    // ID is sent, and the client needs it for delete and replace calls.
                    if (item != null)
                    {
                        // Adiciona o item existente
                        resultadoCompleto.Add(new ArquivosManuaisItens
                        {
                            ID = item.ID,
                            DataInsercao = item.DataInsercao,
                            NomeArquivo = item.NomeArquivo,
                            NomeUsuario = item.NomeUsuario,
                            MesInsercao = item.MesInsercao,
                            Status = item.Status
                        });
                    }
                    else
                    {
                        // Cria uma nova data com ano filtrado e mês padrão
                        var novaData = new DateTime(anoFiltro, mes, 1);

                        // numeroDoMes always equals mes here. It is padded to two digits so
                        // placeholders use the same "03" style as stored records.
                        int numeroDoMes = novaData.Month;
                        string mesAtualFormatado = numeroDoMes.ToString("D2");

                        // Placeholders leave ID unset and are marked inactive, so a client can
                        // tell a month with no load by the fixed "Não adicionado" texts and the
                        // false Status.
                        resultadoCompleto.Add(new ArquivosManuaisItens
                        {
                            DataInsercao = novaData,      // Data com o ano filtrado e mês padrão
                            NomeArquivo = "Não adicionado", // Texto padrão para itens ausentes
                            NomeUsuario = "Não adicionado", // Texto padrão para itens ausentes
                            MesInsercao = mesAtualFormatado,     // Mês atual extraído da data
                            Status = false
                        });
                    }
                }


                // The list is built in month order already, and this stable sort by the parsed
                // MesInsercao keeps that order.
                var listaFiltradaAno = resultadoCompleto
                                         .OrderBy(item => item.MesInsercao.ToInt())
                                         .ToList();

                // AllowGet is required because MVC refuses to return JSON to a GET request without
                // it.
                return Json(listaFiltradaAno, JsonRequestBehavior.AllowGet);
            }
        }

        /// <summary>
        /// Parses and stores sheet 1 in a single pass. On a row or insert error it returns a
        /// JsonResult, and on success an anonymous object. ProcessarArquivoCsv tells the two apart
        /// by testing for JsonResult, so the success value must never be a JsonResult.
        /// </summary>
        private object ProcessarPlanilha1(HttpPostedFileBase arquivoCsv)
        {
            // Same session-ID conversion as in ProcessarArquivoCsv; if it throws, the caller's
            // outer catch handles it.
            var idUsuario = Convert.ToInt32(Sessao.Usuario.Id);
            var listaSecuritizacoes = new List<Dominio.DTO.PlanilhasBI.SecuritizacoesDTO>();

            #region arquivo enviado

            // A missing or empty upload skips all reading and falls through to the success object;
            // the caller has already rejected that case.
            if (arquivoCsv != null && arquivoCsv.ContentLength > 0)
            {
                // This extension check is case-sensitive, unlike the caller's. An upload named
                // "DADOS.CSV" skips reading here and returns the success object without storing
                // any rows.
                if (Path.GetExtension(arquivoCsv.FileName) == ".csv")
                {

                    // Este leitor deixa aberto o InputStream, que ProcessarArquivoCsv lê depois.
                    using (var reader = new StreamReader(arquivoCsv.InputStream, System.Text.Encoding.UTF8, true, 1024, true))
                    {

                        // The header row is discarded in the same way as in ProcessarArquivoCsv,
                        // so the reported row numbers use the same count.
                        var linha = reader.ReadLine();
                        var linhaAtual = 0;

                        while ((linha = reader.ReadLine()) != null)
                        {
                            var campos = linha.Split(';');
                            linhaAtual++;

                            #region planilha 1

                            try
                            {
                                // A row needs at least ten fields, up to index 9; index 1 is not
                                // read. The three percentages use culture-dependent decimal
                                // parsing, and MesBase uses the non-throwing date helper.
                                var obj = new Dominio.DTO.PlanilhasBI.SecuritizacoesDTO
                                {
                                    IdPlanilha = 1,
                                    Divisao = campos[0],
                                    CodigoCliente = campos[2],
                                    ProjetoFinanceiro = campos[3],
                                    Securitizadora = campos[4],
                                    PercentAusa = Convert.ToDecimal(campos[5]),
                                    PercentParceiro = Convert.ToDecimal(campos[6]),
                                    PercentSocio = Convert.ToDecimal(campos[7]),
                                    MesBase = ParseDateOrDefault(campos[8]),
                                    BancoEmissor = campos[9],
                                    DataCarga = DateTime.Now,
                                    UsuarioId = idUsuario
                                };
                                listaSecuritizacoes.Add(obj);
                            }
                            catch (Exception ex)
                            {
                                // Because all rows are parsed before any insert, a bad row means
                                // nothing from this file is sent to the service.
                                return Json(new { sucesso = false, mensagem = $"Problema na linha {linhaAtual}, favor verificar!." });
                            }

                            #endregion
                        }

                        // Inserts start only after the whole file has parsed. A failure returns a
                        // generic database message without the exception detail.
                        try
                        {
                            using (var client = new Client<IServicoDocumento>())
                            {
                                foreach (var item in listaSecuritizacoes)
                                {
                                    client.Proxy.InserirlistaSecuritizacoes(item);
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            return Json(new { sucesso = false, mensagem = $"Problema para inserir no banco, favor verificar!." });
                        }
                    }
                }
            }

            #endregion

            // Only the type of this object matters to the caller; its fields are never read.
            return new { guid = 1, sucesso = true, mensagem = "Processo finalizado com sucesso" };
        }

        /// <summary>
        /// Maps sheet numbers to table names for the service's delete call. The keys 1 to 24 match
        /// the sheet numbers handled by the switch in ProcessarArquivoCsv, so a new sheet needs an
        /// entry here as well as a case there. The dictionary is static and only read after it is
        /// initialized.
        /// </summary>
        public class TabelaMapper
        {
            // Dicionário estático para mapear os IDs para os nomes das tabelas
            private static readonly Dictionary<int, string> TabelaMapping = new Dictionary<int, string>
        {
            { 1, "Securitizacoes" },
            { 2, "AcaoJudicial" },
            { 3, "ActionPlan" },
            { 4, "AF" },
            { 5, "AFSemRegistro" },
            { 6, "BancoEmissor" },
            { 7, "CadastroEmpreendimentos" },
            { 8, "BaseParticipacao" },
            { 9, "CpfCnpj" },
            { 10, "DadosCadastrais" },
            { 11, "DonosCarteira" },
            { 12, "Garantias" },
            { 13, "IrrevogavelIrretratavel" },
            { 14, "JundiaiFixa" },
            { 15, "PedidosDistrato" },
            { 16, "PercentualVendido" },
            { 17, "PermutaServicos" },
            { 18, "PlanoConstrutor" },
            { 19, "Renegociacoes" },
            { 20, "ScoreSerasa" },
            { 21, "StatusCobranca" },
            { 22, "TipoLote" },
            { 23, "ValorM2" },
            { 24, "ZTloans" }
        };

            /// <summary>
            /// Obtém o nome da tabela com base no Id.
            /// </summary>
            /// <param name="id">ID da tabela</param>
            /// <returns>Nome da tabela correspondente.</returns>
            /// <exception cref="ArgumentException">Se o ID não for encontrado.</exception>
            public static string GetNomeTabelaPorId(int id)
            {
                // TryGetValue does a single lookup and avoids the KeyNotFoundException the indexer
                // would throw for an unknown key.
                if (TabelaMapping.TryGetValue(id, out var nomeTabela))
                {
                    return nomeTabela;
                }
                else
                {
                    // The message includes the requested number. ExcluirArquivos and
                    // EditarArquivos return it to the client as the error text.
                    throw new ArgumentException($"Nenhuma tabela encontrada para o ID: {id}");
                }
            }
        }

    }
}
