using System;
using System.Collections.Generic;
using Dapper;
using Lansazo.AlphaBook.Dominio;
using Lansazo.AlphaBook.Dominio.DTO;
using Lansazo.AlphaBook.Servicos.Contratos;

namespace Lansazo.AlphaBook.Servicos
{
    public partial class ServicoDocumento : ServicoBase, IServicoDocumento
    {
        /// <summary>
        /// Taxonomias de documentos (template falso) ou de templates, pelos filtros dados (nulos não
        /// filtram): a própria taxonomia, um departamento ligado a ela e o termo no nome. Cada uma
        /// vem com o nome da taxonomia pai e os ids dos departamentos ligados.
        /// </summary>
        public IEnumerable<TaxonomiaDto> ListarTaxonomiaDocumentos(long? taxonomiaId, long? departamentoId, string termo, int? ordenacao, int? tipo, int pagina, int? tamanhoPagina, bool template)
        {
            var parametros = new DynamicParameters(new { taxonomiaId, departamentoId, template, termo = "%" + (termo ?? "").Trim() + "%" });

            var sql =
                @"select t.id, t.nome, t.taxonomia_pai_id as TaxonomiaPaiId, p.nome as NomeTaxonomiaPai, t.template,
                         array(select td.departamento_id from taxonomia_departamento td where td.taxonomia_id = t.id order by td.departamento_id) as DepartamentosIds
                    from taxonomia t
                    left join taxonomia p on p.id = t.taxonomia_pai_id
                   where t.template = @template
                     and (@taxonomiaId::bigint is null or t.id = @taxonomiaId)
                     and (@departamentoId::bigint is null or exists (select 1 from taxonomia_departamento td
                                                                     where td.taxonomia_id = t.id and td.departamento_id = @departamentoId))
                     and t.nome ilike @termo" +
                Ordenar(ordenacao, tipo, "t.nome", "p.nome") +
                Paginar(parametros, pagina, tamanhoPagina);

            return Conexao.Query<TaxonomiaDto>(sql, parametros);
        }

        /// <summary>
        /// Anexos da postagem, se o usuário a vê (ServicoTimeline.PostagemVisivel), paginados. Ordenação: 0 nome, 1 data.
        /// </summary>
        public IEnumerable<ArquivoDto> ListarAnexosPostagem(int ordenacao, int tipo, int pagina, long postagemId, int usuarioId, long departamentoId)
        {
            var parametros = new DynamicParameters(new { postagemId, usuarioId, departamentoId });

            var sql = ServicoArquivo.SelectArquivoDto + "where " + ServicoArquivo.AnexosDaPostagem("@postagemId") +
                      " and exists (select 1 from postagem p where p.id = @postagemId and " + ServicoTimeline.PostagemVisivel + ")" +
                      Ordenar(ordenacao, tipo, "a.nome_original", "a.data_criacao") +
                      Paginar(parametros, pagina, null);

            return Conexao.Query<ArquivoDto>(sql, parametros);
        }
    }
}
