using System.Collections.Generic;
using System.Linq;
using Dapper;
using Lansazo.AlphaBook.Dominio;
using Lansazo.AlphaBook.Dominio.DTO;
using Lansazo.AlphaBook.Servicos.Contratos;

namespace Lansazo.AlphaBook.Servicos
{
    public class ServicoUsuario : ServicoBase, IServicoUsuario
    {
        private const string SelectUsuario =
            @"select u.id, u.login, u.nome, u.sobrenome, u.email, u.administrador,
                     c.id, c.nome, dc.id, dc.nome, d.id, d.nome
                from usuario u
                join cargo c on c.id = u.cargo_id
                join departamento dc on dc.id = c.departamento_id
                join departamento d on d.id = u.departamento_id ";

        private IEnumerable<Usuario> Consultar(string filtro, object parametros)
        {
            return Conexao.Query<Usuario, Cargo, Departamento, Departamento, Usuario>(SelectUsuario + filtro,
                (usuario, cargo, departamentoCargo, departamento) =>
                {
                    cargo.Departamento = departamentoCargo;
                    usuario.Cargo = cargo;
                    usuario.Departamento = departamento;
                    return usuario;
                }, parametros);
        }

        /// <summary>
        /// O login pode vir como "DOMINIO\login"; só a parte do login é procurada, entre os usuários ativos.
        /// </summary>
        public AcessoSistema ValidarAcessoAoSistema(string login)
        {
            if (string.IsNullOrWhiteSpace(login))
                return new AcessoSistema { PossuiAcesso = false };

            var nome = login.Substring(login.LastIndexOf('\\') + 1).Trim();
            var usuario = Consultar("where lower(u.login) = lower(@nome) and not u.inativo", new { nome }).FirstOrDefault();

            return new AcessoSistema { PossuiAcesso = usuario != null, Usuario = usuario };
        }
    
        public bool UsuarioPossuiPermissao(int usuarioId, Secao secao, Funcionalidade funcionalidade, Acao acao, long? idProjeto = null, int? idCompromisso = null,
                                           long? idProtocolo = null, long? idPost = null, long? idContato = null, long? idArquivo = null)
        {
            throw new System.NotImplementedException();
        }
    }
}
