/*
 * Declares the main user-service operations: access validation by login, permission checks, user
 * listings and hierarchy queries, saving and reading a user and its department, the user's
 * projects and links, and name search. The [ServiceContract] here covers the whole partial
 * IServicoUsuario, including the notification, report, migration and home operations.
 * ServicoAgenda.ListarConvidados calls ServicoUsuario.ListarPorNome with a null department.
 */
using System.Collections.Generic;
using System.ServiceModel;
using Lansazo.AlphaBook.Dominio;
using Lansazo.AlphaBook.Dominio.DTO;

namespace Lansazo.AlphaBook.Servicos.Contratos
{
    [ServiceContract]
    public partial interface IServicoUsuario
    {
        [OperationContract]
        AcessoSistema ValidarAcessoAoSistema(string login);

        /// <summary>
        /// Every id after acao is optional, so a check can be scoped by naming just idProjeto,
        /// idCompromisso or another of them.
        /// </summary>
        [OperationContract]
        bool UsuarioPossuiPermissao(int usuarioId, Secao secao, Funcionalidade funcionalidade, Acao acao, long? idProjeto = null, int? idCompromisso = null,
                                    long? idProtocolo = null, long? idPost = null, long? idContato = null, long? idArquivo = null);

        [OperationContract]
        IEnumerable<UsuarioDto> ListarUsuarios(long? usuarioId, long? departamentoId, long? cargoId, bool? ativo, string termo, int? ordenacao, int? tipo, int pagina, int tamanhoPagina);

        [OperationContract]
        IEnumerable<UsuarioDto> ListarUsuariosFilhos(int usuarioId, long departamentoId);

        [OperationContract]
        IEnumerable<UsuarioDto> ListarSuperiores(long departamentoId, int cargoId);

        [OperationContract]
        void SalvarUsuario(Usuario usuario);

        /// <summary>
        /// departamentoId defaults to null only for callers compiled against this interface.
        /// </summary>
        [OperationContract]
        UsuarioDto ObterUsuario(int usuarioId, long? departamentoId = null);

        [OperationContract]
        Departamento ObterDepartamento(int usuarioId);

        [OperationContract]
        bool UsuarioEhSuperior(int usuarioId, int superiorId);

        [OperationContract]
        IEnumerable<ProjetoDto> ListarProjetos(int usuarioId, string nome, string uf, string status, int tipoFiltro);

        [OperationContract]
        IEnumerable<LinkDto> ListarLinks();

        [OperationContract]
        IEnumerable<UsuarioDto> ListarPorNome(string termo, long? departamentoId);
    }
}
