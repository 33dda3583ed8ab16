using System.Collections.Generic;
using Dapper;
using Lansazo.AlphaBook.Dominio;
using Lansazo.AlphaBook.Dominio.DTO;
using Lansazo.AlphaBook.Dominio.Mensagens;

namespace Lansazo.AlphaBook.Servicos
{
    /// <summary>
    /// Os dados do próprio usuário (cidade base, contato associado) e as buscas de usuários (J04, J07, J08).
    /// </summary>
    public partial class ServicoUsuario
    {
        /// <summary>
        /// O cadastro do usuário, o contato associado e a cidade base (id 0 sem ela).
        /// </summary>
        public DadosGeraisUsuarioDto ObterDadosUsuario(int usuarioId)
        {
            return Conexao.QuerySingleOrDefault<DadosGeraisUsuarioDto>(
                @"select u.id, u.nome, u.sobrenome, u.email, c.nome as Cargo, d.nome as Departamento, u.contato_id as ContatoId,
                         ct.nome as NomeContato, coalesce(u.cidade_base_id, 0) as Cidade, cb.uf_id as UF,
                         cb.nome as CidadeAutocomplete, uf.nome as UFDropDown
                    from usuario u
                    join cargo c on c.id = u.cargo_id
                    join departamento d on d.id = u.departamento_id
                    left join contato ct on ct.id = u.contato_id
                    left join cidade cb on cb.id = u.cidade_base_id
                    left join uf on uf.id = cb.uf_id
                   where u.id = @usuarioId", new { usuarioId });
        }

        /// <summary>
        /// Troca a cidade base do usuário; a UF é obrigatória e a cidade tem de ser dela.
        /// </summary>
        public void AtualizarCidadeBase(int usuarioId, CidadeBase cidadeBase)
        {
            var cidade = cidadeBase.Cidade;
            var uf = cidade.UF == null ? null : cidade.UF.Id;

            Validar(new[]
            {
                string.IsNullOrWhiteSpace(uf) ? string.Format(Comum.DeveSerSelecionado, "Estado")
                : !Conexao.ExecuteScalar<bool>("select exists (select 1 from cidade where id = @Id and uf_id = @uf)", new { cidade.Id, uf })
                    ? string.Format(Comum.NaoEncontrado, "Cidade no estado " + uf) : null
            });

            Conexao.Execute("update usuario set cidade_base_id = @Id where id = @usuarioId", new { cidade.Id, usuarioId });
        }

        /// <summary>
        /// Associa o contato ao usuário (um contato é de um usuário só).
        /// </summary>
        public void AssociarUsuarioContato(int usuarioId, long contatoId)
        {
            var parametros = new { usuarioId, contatoId };

            Validar(new[]
            {
                !Conexao.ExecuteScalar<bool>("select exists (select 1 from contato where id = @contatoId)", parametros)
                    ? string.Format(Comum.NaoEncontrado, "Contato") : null,
                Conexao.ExecuteScalar<bool>("select exists (select 1 from usuario where contato_id = @contatoId and id <> @usuarioId)", parametros)
                    ? Contatos.AssociadoOutroUsuario : null
            });

            Conexao.Execute("update usuario set contato_id = @contatoId where id = @usuarioId", parametros);
        }

        /// <summary>
        /// Os outros usuários ativos do departamento do usuário cujo nome ou cargo contém o termo.
        /// </summary>
        public IEnumerable<UsuarioDto> ListarPorNomeCargo(int usuarioId, string termo)
        {
            return ListarAtivos(
                @"u.id <> @usuarioId and u.departamento_id = (select departamento_id from usuario where id = @usuarioId)
                  and (u.nome || ' ' || coalesce(u.sobrenome, '') || ' ' || c.nome) ilike @termo order by u.nome, u.sobrenome",
                new { termo = Contendo(termo), usuarioId });
        }

        /// <summary>
        /// Usuários ativos do departamento, com e-mail, cujo e-mail ou nome contém o termo.
        /// </summary>
        public IEnumerable<UsuarioDto> ListarPorEmail(string termo, long departamentoId)
        {
            return ListarAtivos(
                @"u.departamento_id = @departamentoId and u.email is not null
                  and (u.email || ' ' || u.nome || ' ' || coalesce(u.sobrenome, '')) ilike @termo order by u.email",
                new { termo = Contendo(termo), departamentoId });
        }

        private IEnumerable<UsuarioDto> ListarAtivos(string filtro, object parametros)
        {
            return Conexao.Query<UsuarioDto>(SelectUsuarioDto + "where not u.inativo and " + filtro, parametros);
        }

        /// <summary>
        /// O padrão do ilike que acha o termo em qualquer parte do texto.
        /// </summary>
        private static string Contendo(string termo)
        {
            return "%" + (termo ?? "").Trim() + "%";
        }
    }
}
