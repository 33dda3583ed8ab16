using System;
using System.Collections.Generic;
using System.Linq;
using Dapper;
using Lansazo.AlphaBook.Dominio.DTO;
using Lansazo.AlphaBook.Dominio.DTO.Projeto;
using Lansazo.AlphaBook.Servicos.Contratos;

namespace Lansazo.AlphaBook.Servicos
{
    /// <summary>
    /// Busca geral (J35): as postagens que o usuário vê com o termo no título ou no texto, os
    /// projetos com o termo no nome ou no código e os contatos com o termo no nome.
    /// </summary>
    public class ServicoBuscaGeral : ServicoBase, IServicoBuscaGeral
    {
        public ResultadoBuscaDto Buscar(string termo, int usuarioId, long departamentoId)
        {
            List<long> ids;

            using (var timeline = new ServicoTimeline())
                ids = timeline.ListarPostsTimelineHome(usuarioId, departamentoId, null, termo, null).Select(p => p.Id).ToList();

            var parametros = new { termo = "%" + (termo ?? "").Trim() + "%" };

            return new ResultadoBuscaDto
            {
                Termo = termo,
                IdsPostagens = string.Join(",", ids),
                QuantidadePostagens = ids.Count,
                Projetos = Conexao.Query<ProjetoDto>(ServicoProjeto.SelectProjetoLista + " from projeto p" + ServicoProjeto.JoinProjetoLista +
                                                     "where (p.nome || ' ' || coalesce(p.codigo, '')) ilike @termo order by p.nome", parametros),
                Contatos = Conexao.Query<ContatoDto>(
                    @"select ct.id, ct.nome, cc.nome as Categoria, c.nome as Cidade
                        from contato ct
                        left join categoria_contato cc on cc.id = ct.categoria_id
                        left join cidade c on c.id = ct.cidade_id
                       where ct.nome ilike @termo order by ct.nome", parametros)
            };
        }

        /// <summary>
        /// Uma página das postagens dos ids dados (separados por vírgula), da mais nova para a
        /// mais antiga.
        /// </summary>
        public IEnumerable<PostagemDto> ListarPosts(string ids, int pagina, int usuarioId, int tamanhoPagina)
        {
            var parametros = new DynamicParameters(new
            {
                usuarioId,
                ids = (ids ?? "").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(long.Parse).ToArray()
            });

            using (var timeline = new ServicoTimeline())
                return timeline.Consultar("where p.id = any(@ids) order by p.id desc" + Paginar(parametros, pagina, tamanhoPagina), parametros).ToList();
        }
    }
}
