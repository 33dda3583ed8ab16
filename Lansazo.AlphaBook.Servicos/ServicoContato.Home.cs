using System.Collections.Generic;
using Dapper;
using Lansazo.AlphaBook.Dominio.DTO;

namespace Lansazo.AlphaBook.Servicos
{
    /// <summary>
    /// O contato associado ao usuário: os telefones dele e os contatos que se podem associar (J04, J07).
    /// </summary>
    public partial class ServicoContato
    {
        public IEnumerable<TelefoneDTO> ListarTelefonesPorContato(long contatoId)
        {
            return Conexao.Query<TelefoneDTO>(
                @"select t.id, t.ddd, t.numero, t.tipo_telefone_id as IdTipoTelefone, tt.descricao as DescricaoTipoTelefone
                    from contato_telefone t join tipo_telefone tt on tt.id = t.tipo_telefone_id
                   where t.contato_id = @contatoId order by t.id", new { contatoId });
        }

        /// <summary>
        /// Contatos com o termo no nome que não estão associados a outro usuário, paginados.
        /// </summary>
        public IEnumerable<ContatoDto> ListarTodosContatos(int usuarioId, string termo, int pagina)
        {
            var parametros = new DynamicParameters(new { usuarioId, termo = "%" + (termo ?? "").Trim() + "%" });

            return Conexao.Query<ContatoDto>(
                @"select c.id, c.nome, cc.nome as Categoria, ci.nome as Cidade
                    from contato c
                    left join categoria_contato cc on cc.id = c.categoria_id
                    left join cidade ci on ci.id = c.cidade_id
                   where c.nome ilike @termo
                     and not exists (select 1 from usuario u where u.contato_id = c.id and u.id <> @usuarioId)
                   order by c.nome" + Paginar(parametros, pagina, null), parametros);
        }
    }
}
