/*
 * Answers map requests with JSON or HTML fragments built from service calls. Each action opens a
 * Resource.Services.Client for one service contract inside a using block, so the client is
 * disposed when the action returns. Most actions take the visible map area as north-east and
 * south-west corners and project the results into anonymous objects with id, nome and a coord
 * pair. Markers get an id of the form "latitude|longitude", which DetalheContato and DetalhePosts
 * split on '|' to turn back into a position. The logged-in user from Sessao is passed to most
 * queries.
 */
using Lansazo.AlphaBook.Dominio.DTO.Localizacao;
using Lansazo.AlphaBook.Dominio.Localizacao;
using Lansazo.AlphaBook.Servicos.Contratos;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Mvc;

namespace Lansazo.AlphaBook.Controllers
{
    public class LocalizacaoController : BaseController
    {
        /// <summary>
        /// Each location becomes one string of type, id and name. For Tipo "P", Id 7 and Nome "X"
        /// the result is "P_7|X"; any other type adds the Classificador after a comma, e.g. "C_3|X,
        /// Y".
        /// </summary>
        public ActionResult Obter(string nome)
        {
            using (var client = new Resource.Services.Client<IServicoLocalizacao>())
            {
                var cidades = client.Proxy.ListarLocalidades(nome).Select(p => p.Tipo == "P" ? String.Format("{0}_{1}|{2}", p.Tipo, p.Id, p.Nome) : String.Format("{0}_{1}|{2}, {3}", p.Tipo, p.Id, p.Nome, p.Classificador));
                return Json(cidades, JsonRequestBehavior.AllowGet);
            }
        }

        public ActionResult PesquisaCidade()
        {
            return PartialView("BuscaCidadeMapa");
        }

        public ActionResult ObterContatos(long categoriaContatoId, decimal latNordeste, decimal lngNordeste, decimal latSudoeste, decimal lngSudoeste, long? projetoId)
        {
            using (var client = new Resource.Services.Client<IServicoLocalizacao>())
            {
                // GetValueOrDefault sends 0 when the session user has no Id, where the other
                // actions use .Value, which throws in that case. The category id goes to the
                // service as a string.
                var lstContatos = client.Proxy.ListarContatos(Sessao.Usuario.Id.GetValueOrDefault(), categoriaContatoId.ToString(), latNordeste, lngNordeste, latSudoeste, lngSudoeste, projetoId).Select(x => new
                {
                    id = x.Id,
                    nome = x.Nome,
                    tipo = string.Empty,
                    coord = new { lat = x.Latitude, lng = x.Longitude }
                });

                return Json(lstContatos, JsonRequestBehavior.AllowGet);
            }
        }

        public ActionResult ObterContato(long contatoId)
        {
            using (var client = new Resource.Services.Client<IServicoContato>())
            {
                var contato = client.Proxy.ObterContato(contatoId, Sessao.Usuario.Id.Value);

                // The marker id is latitude and longitude joined by '|', the same shape
                // DetalheContato later splits to find the contacts at that point.
                var contatoCriado = new
                {
                    id = contato.Latitude.ToString() + "|" + contato.Longitude.ToString(),
                    nome = contato.NomeContato,
                    tipo = string.Empty,
                    ids = new[] { contato.IdTipoContato },
                    coord = new { lat = contato.Latitude, lng = contato.Longitude },
                    contatoId = contato.Id
                };

                return Json(contatoCriado, JsonRequestBehavior.AllowGet);
            }
        }

        public ActionResult ObterPostagem(long idPostagem)
        {
            using (var client = new Resource.Services.Client<IServicoLocalizacao>())
            {
                // The posting is loaded first because its ProjetoId is needed to ask the project
                // service whether the user may change that project.
                var p = client.Proxy.ObterPostagem(idPostagem);

                using (var proxyProjeto = new Resource.Services.Client<IServicoProjeto>())
                {
                    var projeto = proxyProjeto.Proxy.ObterDadosProjeto(p.ProjetoId, Sessao.Usuario.Id.Value);
                    // permitirExcluir comes from the project's PermitidoAlteracao, so whether a
                    // posting marker can be removed depends on the permissions of its project.
                    var postagem = new
                    {
                        id = p.Id,
                        nome = p.Nome,
                        tipo = string.Empty,
                        permitirExcluir = projeto.PermitidoAlteracao,
                        coord = new { lat = p.Latitude, lng = p.Longitude }
                    };

                    return Json(postagem, JsonRequestBehavior.AllowGet);
                }
            }
        }

        public ActionResult ObterPostagens(string dataInicio, string dataFim, decimal latNordeste, decimal lngNordeste, decimal latSudoeste, decimal lngSudoeste, long? projetoId)
        {
            // Both dates must match "dd/MM/yyyy HH:mm" exactly, or ParseExact throws a
            // FormatException; a null string throws an ArgumentNullException.
            DateTime inicio = DateTime.ParseExact(dataInicio, "dd/MM/yyyy HH:mm", null);
            DateTime fim = DateTime.ParseExact(dataFim, "dd/MM/yyyy HH:mm", null);

            using (var client = new Resource.Services.Client<IServicoLocalizacao>())
            {
                // The final false argument is passed as a fixed value. Per-marker permission comes
                // from each result's PodeMover.
                var lstPostagens = client.Proxy.ListarPostagens(inicio, fim, latNordeste, lngNordeste, latSudoeste, lngSudoeste, Sessao.Usuario.Id.Value, Sessao.Usuario.Departamento, Sessao.Usuario.Administrador, projetoId, false).Select(x => new
                {
                    id = x.Id,
                    nome = x.Nome,
                    tipo = string.Empty,
                    permitirExcluir = x.PodeMover,
                    postagemId = x.PostagemId,
                    coord = new { lat = x.Latitude, lng = x.Longitude }
                });

                return Json(lstPostagens, JsonRequestBehavior.AllowGet);
            }
        }

        public ActionResult ObterPais()
        {
            // Built without any service call: the same fixed id, label and coordinates are
            // returned on every request.
            var pais = new
            {
                id = 55,
                nome = string.Empty,
                tipo = "República Federativa do Brasil",
                coord = new { lat = -14.2400732, lng = -53.1805018 }
            };

            return Json(pais, JsonRequestBehavior.AllowGet);
        }

        public ActionResult ObterCidade(int cidadeId)
        {
            using (var client = new Resource.Services.Client<IServicoLocalizacao>())
            {
                Cidade cidade = client.Proxy.ObterCidadePorId(cidadeId);

                // nome stays empty; cidadeAlvo carries the city's target flag so the client can
                // tell these cities apart.
                var cidadeMapa = new
                {
                    id = cidade.Id,
                    nome = string.Empty,
                    cidadeAlvo = cidade.CidadeAlvo,
                    coord = new { lat = cidade.Latitude, lng = cidade.Longitude }
                };

                return Json(cidadeMapa, JsonRequestBehavior.AllowGet);
            }
        }

        public ActionResult ObterCidadesInteligenciaMercado(decimal latNordeste, decimal lngNordeste, decimal latSudoeste, decimal lngSudoeste)
        {
            using (var client = new Resource.Services.Client<IServicoLocalizacao>())
            {
                IEnumerable<CidadeDto> lstCidades = client.Proxy.ListarCidadesInteligencia(latNordeste, lngNordeste, latSudoeste, lngSudoeste);

                // Same shape as ObterCidade, one entry per city inside the given bounds.
                var cidades = lstCidades.Select(x => new
                {
                    id = x.Id,
                    nome = string.Empty,
                    cidadeAlvo = x.CidadeAlvo,
                    coord = new { lat = x.Latitude, lng = x.Longitude }
                });

                return Json(cidades, JsonRequestBehavior.AllowGet);
            }
        }

        public ActionResult ObterProjetos(string[] status, long? projetoId)
        {
            string strStatus = null;

            // A null array leaves strStatus null; otherwise the status values are joined into one
            // comma list, so { "1", "3" } becomes "1,3".
            if (status != null)
            {
                strStatus = !status.IsNullOrEmptyCollection() ?
                    string.Join(",", status) : null;
            }


            // A blank joined result is also turned into null, so the service never receives an
            // empty filter string.
            if (strStatus.IsNullOrWhiteSpace())
            {
                strStatus = null;
            }
            

            using (var client = new Resource.Services.Client<IServicoLocalizacao>())
            {
                var coordenadas = client.Proxy.ListarProjetos(strStatus, projetoId);

                // The service returns one row per polygon vertex. Rows are grouped by ProjetoId
                // into one object per project; statusId and cor come from that project's first
                // row, and coordenadasTerreno lists every vertex with its ordem so the client can
                // draw them in order.
                var lstProjetos = coordenadas.GroupBy(x => x.ProjetoId).Select(x => new
                {
                    id = x.Key,
                    statusId = coordenadas.Where(y => y.ProjetoId == x.Key).First().StatusId,
                    cor = coordenadas.Where(y => y.ProjetoId == x.Key).First().Cor,
                    coordenadasTerreno = coordenadas.Where(y => y.ProjetoId == x.Key).Select(y =>
                        new
                        {
                            coord = new { lat = y.Latitude, lgn = y.Longitude },
                            ordem = y.Ordem
                        })
                });

                return Json(lstProjetos, JsonRequestBehavior.AllowGet);
            }
        }

        public ActionResult DetalheContato(string id, string[] idsTiposSelecionados, long? projetoId)
        {
            // id is the "lat|lng" marker id from ObterContato. Each part has '.' replaced by ','
            // and is then read by decimal.Parse in the current culture. A missing '|' throws an
            // IndexOutOfRangeException.
            decimal latitude = decimal.Parse(id.Split('|')[0].Replace('.',','));
            decimal longitude = decimal.Parse(id.Split('|')[1].Replace('.', ','));

            string filtroTags = null;

            // Selected contact types are joined and blank results are turned into null, following
            // the same rule as the status filter in ObterProjetos.
            if (idsTiposSelecionados != null)
            {
                filtroTags = !idsTiposSelecionados.IsNullOrEmptyCollection() ?
                    string.Join(",", idsTiposSelecionados) : null;
            }

            if (filtroTags.IsNullOrWhiteSpace())
            {
                filtroTags = null;
            }

            using (var client = new Resource.Services.Client<IServicoLocalizacao>())
            {
                var contatos = client.Proxy.ListarContatosPosicao(filtroTags, latitude, longitude, projetoId);

                // With no contacts at the point the action returns null, which MVC sends as an
                // empty response instead of the InfoContato fragment.
                if (contatos.Count() > 0)
                {
                    return PartialView("~/Views/Mapas/InfoContato.cshtml", contatos);
                }
                else
                {
                    return null;
                }
                
            }
        }

        public ActionResult DetalhePosts(string id, string dataInicio, string dataFim)
        {
            decimal latitude = decimal.Parse(id.Split('|')[0].Replace('.', ','));
            decimal longitude = decimal.Parse(id.Split('|')[1].Replace('.', ','));

            // Unlike ObterPostagens, both dates are optional here: a null or empty string gives a
            // null bound. The "as DateTime?" makes both branches of the conditional the same
            // nullable type.
            DateTime? inicio = !dataInicio.IsNullOrEmpty() ? DateTime.ParseExact(dataInicio, "dd/MM/yyyy HH:mm", null) as DateTime? : null;
            DateTime? fim = !dataFim.IsNullOrEmpty() ? DateTime.ParseExact(dataFim, "dd/MM/yyyy HH:mm", null) as DateTime? : null;

            using (var client = new Resource.Services.Client<IServicoLocalizacao>())
            {
                var postagens = client.Proxy.ListarPostagensPosicao(inicio, fim, latitude, longitude, Sessao.Usuario.Id.Value, Sessao.Usuario.Departamento);

                // No postings at the position gives null and so an empty response; otherwise the
                // list is rendered with InfoPostagem.
                if (postagens.Count() > 0)
                {
                    return PartialView("~/Views/Mapas/InfoPostagem.cshtml", postagens);
                }
                else
                {
                    return null;
                }
            }
        }

        public ActionResult DetalheCidadeInteligenciaMercado(long id)
        {
            using (var client = new Resource.Services.Client<IServicoLocalizacao>())
            {
                CidadeDto cidade = client.Proxy.ObterInteligenciaMercado(id);

                // A null result from the service yields an empty response rather than the
                // market-data fragment.
                if (cidade != null)
                {
                    return PartialView("~/Views/Mapas/InfoCidadeInteligenciaMercado.cshtml", cidade);
                }
                else
                {
                    return null;
                }
            }
        }

        public ActionResult DetalheProjeto(long projetoId)
        {
            using (var proxy = new Resource.Services.Client<IServicoProjeto>())
            {
                var projeto = proxy.Proxy.ObterProjeto(projetoId, Sessao.Usuario.Id.Value);
                if (projeto != null)
                {
                    // For every department other than 1 the NomeOfertante and AreaTotal fields are
                    // cleared before rendering, so the fragment shows neither value to those
                    // users.
                    if (Sessao.Usuario.Departamento != 1L)
                    {
                        projeto.NomeOfertante = string.Empty;
                        projeto.AreaTotal = null;
                    }
                    return PartialView("~/Views/Mapas/InfoProjeto.cshtml", projeto);
                }
                else
                {
                    return null;
                }
            }
        }

        public ActionResult ObterDadosProjeto(long idProjeto)
        {
            using (var proxy = new Resource.Services.Client<IServicoProjeto>())
            {
                // The terrain is fetched first because its Id, not the project id, is the key for
                // loading the polygon coordinates in the next call.
                var dadosTerreno = proxy.Proxy.ObterDadosTerreno(idProjeto, Sessao.Usuario.Id.Value, Sessao.Usuario.Departamento);
                var coordenadas = proxy.Proxy.ObterCoordenadasTerreno(dadosTerreno.Id);

                // permitirExcluir is always true here. infoJanela joins the address as "street,
                // number - district, city - state" for the map's info window.
                var retornoMapa = new
                {
                    permitirExcluir = true,
                    cor = dadosTerreno.CorPoligono,
                    infoJanela = string.Format("{0}, {1} - {2}, {3} - {4}",dadosTerreno.Logradouro, dadosTerreno.Numero, dadosTerreno.Bairro, dadosTerreno.Cidade, dadosTerreno.Estado),
                    coordenadasTerreno = coordenadas.Select(x => new
                    {
                        coord = new {lat = x.Latitude, lng = x.Longitude},
                        ordem = x.Ordem
                    })
                };

                return Json(retornoMapa, JsonRequestBehavior.AllowGet);
            }
        }

        [HttpGet]
        public ActionResult ListarCidades(string[] ufIds, bool cidadeAlvo)
        {
            using (var client = new Resource.Services.Client<IServicoLocalizacao>())
            {
                // ufIds are joined into one comma list; a null array gives null, and the service
                // then lists the cities of every state.
                var cidades = client.Proxy.ListarCidades(ufIds.Join(","), cidadeAlvo).Select(x => new SelectListItem { Value = x.Id.ToString(), Text = x.Nome });

                return Json(cidades, JsonRequestBehavior.AllowGet);
            }
        }
    }
}
