#region Inclusões
using Lansazo.AlphaBook.Componentes;
using Lansazo.AlphaBook.Dominio.Mensagens;
using Lansazo.AlphaBook.Models.Home;
using Lansazo.AlphaBook.Servicos.Contratos;
using Resource.Services;
using System.Linq;
using System.Web.Mvc;
#endregion

namespace Lansazo.AlphaBook.Controllers
{
    /// <summary>
    /// Notification actions for the logged user. Every call passes the session user id, and the
    /// count and listings also pass the department.
    /// </summary>
    public class NotificacaoController : BaseController
    {
        /// <summary>
        /// Obtém a quantidade de notificações não lidas para o usuário logado.
        /// </summary>
        /// <returns>Json</returns>
        [HttpGet]
        public ActionResult ObterQuantidadeNotificacoesNaoLidas()
        {
            using (var client = new Client<IServicoUsuario>())
            {
                var qtdNotificacoesNaoLidas = client.Proxy.ObterQuantidadeNotificacoesNaoLidas(Sessao.Usuario.Id.Value, Sessao.Usuario.Departamento);
                return Json(new { count = qtdNotificacoesNaoLidas }, JsonRequestBehavior.AllowGet);
            }
        }

        /// <summary>
        /// Carrega as notificações do usuário.
        /// </summary>
        /// <returns>Partial NotificacoesControl</returns>
        [HttpGet]
        public ActionResult CarregarNotificacoes()
        {
            using (var client = new Client<IServicoUsuario>())
            {
                var model = NotificacoesModel.CriarModel(client.Proxy.ListarNotificacoes(Sessao.Usuario.Id.Value, Sessao.Usuario.Departamento));
                return PartialView("~/Views/Notificacoes/Notificacoes.cshtml", model);
            }
        }

        /// <summary>
        /// Lista as notificações do usuário de acordo com a página atual.
        /// </summary>
        /// <param name="pagina">Página atual da paginação</param>
        /// <param name="scroll">Se essa chamada veio do scroll infinito</param>
        /// <returns></returns>
        [HttpGet]
        public ActionResult ListarNotificacoes(int? pagina, bool scroll = false)
        {
            // A missing page number means page 1.
            var paginaAtual = pagina.HasValue ? pagina.Value : 1;

            using (var client = new Client<IServicoUsuario>())
            {
                var notificacoes = client.Proxy.ListarNotificacoes(Sessao.Usuario.Id.Value, Sessao.Usuario.Departamento, paginaAtual);

                // An empty page during infinite scroll returns nothing so the client stops
                // loading. A direct request still renders the empty view.
                if (!notificacoes.Any() && scroll)
                    return null;

                return PartialView("~/Views/Notificacoes/Notificacoes.cshtml", NotificacoesModel.CriarModel(notificacoes));
            }
        }

        /// <summary>
        /// Altera o status da notificação para lida/não lida
        /// </summary>
        /// <param name="id">Identificador da Notificação. Obrigatório</param>
        /// <param name="lida">Thumb como foi marcada (lida ou não lida). Obrigatório</param>
        [HttpPost]
        public void AlterarStatusParaLidaNaoLida(int id, bool lida)
        {
            // This action returns no body, so a service error reaches the client as an HTTP error.
            // AlterarStatusNotificacaoParaLidaNaoLida wraps the same call in JSON.
            using (var client = new Client<IServicoUsuario>())
            {
                client.Proxy.AlterarStatusNotificacaoParaLidaNaoLida(id, Sessao.Usuario.Id.Value, lida);
            }
        }

        [HttpPost]
        public JsonResult ExcluirNotificacaoUsuario(long notificacaoId)
        {
            // Any exception becomes sucess false with a fixed message. Exception details are not
            // returned.
            try
            {
                using (var cliente = new Client<IServicoUsuario>())
                {
                    cliente.Proxy.ExcluirNotificacaoUsuario(Sessao.Usuario.Id.Value, notificacaoId);
                }
            }
            catch
            {
                return Json(new { sucess = false, error = Notificacao.ExcluirNotificacaoUsuarioErro });
            }

            return Json(new { sucess = true });
        }

        /// <summary>
        /// Curte uma notificação do tipo post
        /// </summary>
        /// <param name="curtir">flag que diz se é para curtir ou descurtir</param>
        /// <param name="notificacaoId">identificador da notificação</param>
        /// <returns></returns>
        [HttpPost]
        public JsonResult CurtirNotificacaoPost(bool curtir, long notificacaoId)
        {
            // The service reports whether the call removed the like. The value is sent only when
            // the call succeeds.
            bool descurtindo = false;

            try
            {
                using (var cliente = new Client<IServicoUsuario>())
                {
                    descurtindo = cliente.Proxy.CurtirNotificacaoPost(curtir, Sessao.Usuario.Id.Value, notificacaoId);
                }
            }
            catch
            {
                return Json(new { sucess = false, error = Notificacao.CurtirNotificacaoPost });
            }

            return Json(new { sucess = true, descurtindo = descurtindo });
        }

        /// <summary>
        /// Altera o status da notificação para lida/não lida
        /// </summary>
        /// <param name="idNotificacao">Identificador da Notificação. Obrigatório</param>
        /// <param name="lida">Thumb como foi marcada (lida ou não lida). Obrigatório</param>
        [HttpPost]
        public JsonResult AlterarStatusNotificacaoParaLidaNaoLida(int idNotificacao, bool lida)
        {
            try
            {
                using (var cliente = new Client<IServicoUsuario>())
                {
                    cliente.Proxy.AlterarStatusNotificacaoParaLidaNaoLida(idNotificacao, Sessao.Usuario.Id.Value, lida);
                }
            }
            catch
            {
                return Json(new { sucess = false, error = Notificacao.AlterarStatusNotificacao });
            }

            // These reply keys are capitalized as Sucess and Lida, and Lida echoes the requested
            // state.
            return Json(new { Sucess = true, Lida = lida });
        }

        [HttpPost]
        public JsonResult ObterQuantidadeCurtirNotificacao(int notificacaoId)
        {
            var qtdCurtidas = 0;
            try
            {
                using (var cliente = new Client<IServicoUsuario>())
                {
                    qtdCurtidas = cliente.Proxy.ObterQuantidadeCurtirNotificacao(notificacaoId);
                }
            }
            catch
            {
                return Json(new { sucess = false, error = Notificacao.CurtirNotificacaoPost });
            }

            return Json(new { sucess = true, qtd = qtdCurtidas });
        }
    }
}
