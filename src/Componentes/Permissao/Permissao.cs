/*
 * Answers whether the session user may perform an action. It takes the user that SessaoSistema
 * keeps in the ViewData, then asks the user service through a Client proxy, which is disposed
 * right after the call, passing the section, functionality, action and any record ids the caller
 * gave.
 */
using System.Web.Mvc;
using Lansazo.AlphaBook.Componentes.Sessao;
using Lansazo.AlphaBook.Dominio;
using Lansazo.AlphaBook.Servicos.Contratos;
using Resource.Services;

namespace Lansazo.AlphaBook.Componentes.Permissao
{
    /// <summary>
    /// Consulta, para o usuário da sessão guardada no ViewData, se ele pode executar a ação.
    /// </summary>
    public static class Permissao
    {
        public static bool UsuarioPossuiPermissao(ViewDataDictionary viewData, Secao secao, Funcionalidade funcionalidade, Acao acao,
                                                  long? idProjeto = null, int? idCompromisso = null, long? idProtocolo = null,
                                                  long? idPost = null, long? idContato = null, long? idArquivo = null)
        {
            var usuario = new SessaoSistema(viewData).Usuario;

            using (var client = new Client<IServicoUsuario>())
            {
                // Id.Value throws InvalidOperationException when the session user has no id, so
                // this needs a user with an id already in the ViewData.
                return client.Proxy.UsuarioPossuiPermissao(usuario.Id.Value, secao, funcionalidade, acao, idProjeto, idCompromisso, idProtocolo, idPost, idContato, idArquivo);
            }
        }
    }
}
