using System.Collections.Generic;
using Dapper;
using Lansazo.AlphaBook.Dominio;

namespace Lansazo.AlphaBook.Servicos
{
    /// <summary>
    /// A hierarquia de usuários do departamento, para os filtros dos relatórios (J48-J50).
    /// </summary>
    public partial class ServicoUsuario
    {
        /// <summary>
        /// Os usuários ativos do departamento em árvore: cada um logo depois do seu superior, os
        /// irmãos pelo nome; quem não tem superior ativo no departamento abre um ramo (nível 0).
        /// </summary>
        public IEnumerable<HierarquiaUsuario> ListarHierarquiaUsuarios(long departamentoId)
        {
            return Conexao.Query<HierarquiaUsuario>(
                @"with recursive hierarquia as (
                      select u.id, u.nome || ' ' || coalesce(u.sobrenome, '') as nome, 0 as nivel, array[u.nome::text, u.id::text] as caminho
                        from usuario u
                        left join usuario s on s.id = u.coordenador_id and s.departamento_id = u.departamento_id and not s.inativo
                       where u.departamento_id = @departamentoId and not u.inativo and s.id is null
                      union all
                      select u.id, u.nome || ' ' || coalesce(u.sobrenome, ''), h.nivel + 1, h.caminho || u.nome::text || u.id::text
                        from usuario u join hierarquia h on u.coordenador_id = h.id
                       where u.departamento_id = @departamentoId and not u.inativo)
                  select id, trim(nome) as nome, nivel from hierarquia order by caminho",
                new { departamentoId });
        }
    }
}
