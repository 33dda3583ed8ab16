/*
 * Reads and writes taxonomies, their links to departments and their classifications through Dapper
 * queries on the connection held in Conexao. Saving a taxonomy writes its row and then rebuilds
 * its taxonomia_departamento rows inside one transaction. Deleting a taxonomy first checks for
 * rows that depend on it. Every classification read goes through ListarClassificacoes, with the
 * filters it does not need set to null. Incluir and IncluirClassificacao build an entity and hand
 * it to Salvar or SalvarClassificacao, so the same checks run; Validar receives one message per
 * check, null where the check passes.
 */
using System.Collections.Generic;
using System.Linq;
using Dapper;
using Lansazo.AlphaBook.Dominio;
using Lansazo.AlphaBook.Dominio.DTO;
using Lansazo.AlphaBook.Dominio.Mensagens;
using Lansazo.AlphaBook.Servicos.Contratos;

namespace Lansazo.AlphaBook.Servicos
{
    /// <summary>
    /// Taxonomias (pastas de documentos, ou de templates quando Template) e as classificações de
    /// cada uma.
    /// </summary>
    public class ServicoTaxonomia : ServicoBase, IServicoTaxonomia
    {
        /// <summary>
        /// Taxonomias do tipo pedido (template ou não), por nome. Os que chamam passam em
        /// classificacaoId o departamento do usuário: com ele, só as taxonomias ligadas a esse
        /// departamento (null: todas, como na administração).
        /// </summary>
        public IEnumerable<Taxonomia> ListarTaxonomias(long? classificacaoId, bool template)
        {
            // The ::bigint cast gives PostgreSQL a type for the parameter when it is sent as null,
            // and a null value skips the department filter. For example, classificacaoId 7 keeps
            // only taxonomies that have a taxonomia_departamento row for department 7.
            return Conexao.Query<Taxonomia>(
                @"select t.id, t.nome, t.taxonomia_pai_id as TaxonomiaPaiId, t.template
                    from taxonomia t
                   where t.template = @template
                     and (@classificacaoId::bigint is null or exists (select 1 from taxonomia_departamento td
                                                                      where td.taxonomia_id = t.id and td.departamento_id = @classificacaoId))
                   order by t.nome", new { classificacaoId, template });
        }

        /// <summary>
        /// Inclui (Id 0) ou altera a taxonomia e troca os departamentos ligados a ela.
        /// </summary>
        public void Salvar(Taxonomia taxonomia)
        {
            Validar(new[]
            {
                Obrigatorio(taxonomia.Nome, "Nome")
            });

            // The value is copied into a local because the insert branch replaces it with the
            // generated key, which the department links below need.
            var taxonomiaId = taxonomia.Id;

            // The taxonomy row and its links commit together; if a statement throws before Commit,
            // disposing the uncommitted transaction rolls it back.
            using (var transacao = Conexao.BeginTransaction())
            {
                if (taxonomiaId == 0)
                {
                    // The returning clause makes the insert yield the new id, which ExecuteScalar
                    // reads.
                    taxonomiaId = Conexao.ExecuteScalar<long>(
                        @"insert into taxonomia (nome, taxonomia_pai_id, template) values (@Nome, @TaxonomiaPaiId, @Template) returning id",
                        new { taxonomia.Nome, taxonomia.TaxonomiaPaiId, taxonomia.Template }, transacao);
                }
                else
                {
                    Conexao.Execute("update taxonomia set nome = @Nome, taxonomia_pai_id = @TaxonomiaPaiId, template = @Template where id = @Id",
                                    new { taxonomia.Id, taxonomia.Nome, taxonomia.TaxonomiaPaiId, taxonomia.Template }, transacao);
                    // Links are replaced wholesale, so a department left out of Departamentos
                    // loses its link. A new taxonomy has no links yet, which is why this delete
                    // only runs on update.
                    Conexao.Execute("delete from taxonomia_departamento where taxonomia_id = @Id", new { taxonomia.Id }, transacao);
                }

                // Dapper runs the insert once for each element of the sequence, so an empty or
                // null Departamentos inserts nothing. Distinct keeps repeated ids from producing
                // duplicate pairs: ids 3, 3, 5 insert two rows.
                Conexao.Execute("insert into taxonomia_departamento (taxonomia_id, departamento_id) values (@taxonomiaId, @departamentoId)",
                                (taxonomia.Departamentos ?? new List<Departamento>()).Select(d => d.Id).Distinct()
                                    .Select(id => new { taxonomiaId, departamentoId = id }),
                                transacao);

                // Commit comes last, after the row and all of its links are written.
                transacao.Commit();
            }
        }

        /// <summary>
        /// Exclui a taxonomia (e suas ligações com departamentos); recusa se ela tem classificações
        /// ou taxonomias filhas.
        /// </summary>
        public void Excluir(Taxonomia taxonomia)
        {
            // Deletion is refused while a classification points at this taxonomy or another
            // taxonomy names it as parent; the check runs before the delete.
            Validar(new[]
            {
                Conexao.ExecuteScalar<bool>(
                    @"select exists (select 1 from classificacao_taxonomia where taxonomia_id = @Id)
                          or exists (select 1 from taxonomia where taxonomia_pai_id = @Id)", new { taxonomia.Id })
                    ? Comum.NaoPodeSerExcluidoItensAssociados : null
            });

            Conexao.Execute("delete from taxonomia where id = @Id", new { taxonomia.Id });
        }

        /// <summary>
        /// Classificações pelos filtros dados (nulos não filtram); termo procura no nome e nas
        /// palavras-chave.
        /// </summary>
        public IEnumerable<ClassificacaoTaxonomiaDto> ListarClassificacoes(long? classificacaoId, long? taxonomiaId, long? privacidadeId, string termo, int? ordenacao, int? tipo, int pagina, int tamanhoPagina)
        {
            // The term is trimmed and wrapped in % for ilike, so "  contrato " becomes
            // "%contrato%". A null or blank term becomes "%%", which matches every row.
            var parametros = new DynamicParameters(new { classificacaoId, taxonomiaId, privacidadeId, termo = "%" + (termo ?? "").Trim() + "%" });

            // Name and keywords are joined with a space so one ilike searches both. The coalesce
            // keeps a null keyword column from turning the whole expression null, which would drop
            // the row. Ordenar and Paginar append the ordering and paging clauses, and Paginar
            // also receives the parameter bag.
            var sql =
                @"select c.id, c.nome, c.taxonomia_id as IdTaxonomia, t.nome as NomeTaxonomia, c.privacidade_id as PrivacidadeId,
                         p.nome as NomePrivacidade, c.para_que_serve as ParaQueServe, c.palavras_chave as PalavrasChave, c.milestone
                    from classificacao_taxonomia c
                    join taxonomia t on t.id = c.taxonomia_id
                    join privacidade p on p.id = c.privacidade_id
                   where (@classificacaoId::bigint is null or c.id = @classificacaoId)
                     and (@taxonomiaId::bigint is null or c.taxonomia_id = @taxonomiaId)
                     and (@privacidadeId::bigint is null or c.privacidade_id = @privacidadeId)
                     and (c.nome || ' ' || coalesce(c.palavras_chave, '')) ilike @termo" +
                Ordenar(ordenacao, tipo, "c.nome", "t.nome", "p.nome") +
                Paginar(parametros, pagina, tamanhoPagina);

            return Conexao.Query<ClassificacaoTaxonomiaDto>(sql, parametros);
        }

        /// <summary>
        /// A classificação padrão dos protocolos (a marcada protocolo_padrao), com a sua taxonomia.
        /// </summary>
        public ClassificacaoTaxonomiaDto ObterClassificacaoPadraoProtocolos()
        {
            // ExecuteScalar returns the first column of the first row, or null when no
            // classification is marked protocolo_padrao.
            var id = Conexao.ExecuteScalar<long?>("select id from classificacao_taxonomia where protocolo_padrao");

            // The id is reused as a filter on the main list query, which adds the taxonomy and
            // privacy names; a page of size 1 holds at most that one row.
            return id == null ? null : ListarClassificacoes(id, null, null, null, null, null, 1, 1).SingleOrDefault();
        }

        /// <summary>
        /// Inclui (Id 0) ou altera a classificação.
        /// </summary>
        public void SalvarClassificacao(ClassificacaoTaxonomia classificacao)
        {
            // A missing Privacidade is mapped to 0, so the same zero check below reports it.
            var privacidadeId = classificacao.Privacidade == null ? 0 : classificacao.Privacidade.Id;

            // Each entry is checked on its own, so one call can report the name, the taxonomy and
            // the confidentiality together.
            Validar(new[]
            {
                Obrigatorio(classificacao.Nome, "Nome"),
                classificacao.TaxonomiaId == 0 ? string.Format(Comum.DeveSerPreenchida, "Taxonomia") : null,
                privacidadeId == 0 ? string.Format(Comum.DeveSerPreenchida, "Confidencialidade") : null
            });

            // One parameter object serves both statements; the insert does not use Id.
            var parametros = new
            {
                classificacao.Id,
                classificacao.Nome,
                classificacao.TaxonomiaId,
                privacidadeId,
                classificacao.ParaQueServe,
                classificacao.PalavrasChave,
                classificacao.Milestone
            };

            // An Id of 0 means a new classification.
            if (classificacao.Id == 0)
                Conexao.Execute(
                    @"insert into classificacao_taxonomia (nome, taxonomia_id, privacidade_id, para_que_serve, palavras_chave, milestone)
                      values (@Nome, @TaxonomiaId, @privacidadeId, @ParaQueServe, @PalavrasChave, @Milestone)", parametros);
            else
                Conexao.Execute(
                    @"update classificacao_taxonomia set nome = @Nome, taxonomia_id = @TaxonomiaId, privacidade_id = @privacidadeId,
                             para_que_serve = @ParaQueServe, palavras_chave = @PalavrasChave, milestone = @Milestone
                       where id = @Id", parametros);
        }

        public void ExcluirClassificacao(ClassificacaoTaxonomia classificacao)
        {
            Conexao.Execute("delete from classificacao_taxonomia where id = @Id", new { classificacao.Id });
        }

        public IEnumerable<ClassificacaoTaxonomiaDto> ListarClassificacoesTaxonomia(long taxonomiaId)
        {
            // Page 1 with a page size of int.MaxValue returns every classification of the taxonomy
            // in a single page.
            return ListarClassificacoes(null, taxonomiaId, null, null, 0, 0, 1, int.MaxValue);
        }

        public ClassificacaoTaxonomiaDto ObterClassificacaoTaxonomia(long classificacaoTaxonomiaId)
        {
            // FirstOrDefault yields null when no classification has this id.
            return ListarClassificacoes(classificacaoTaxonomiaId, null, null, null, 0, 0, 1, 1).FirstOrDefault();
        }

        /// <summary>
        /// Inclui a taxonomia (uma pasta dentro de outra) ligada ao departamento do usuário.
        /// </summary>
        public void Incluir(string nome, long? taxonomiaPaiId, long departamentoId, bool template)
        {
            // Id is left at 0, so Salvar inserts; the single department becomes the only link of
            // the new taxonomy.
            Salvar(new Taxonomia
            {
                Nome = nome,
                TaxonomiaPaiId = taxonomiaPaiId,
                Template = template,
                Departamentos = new List<Departamento> { new Departamento { Id = departamentoId } }
            });
        }

        public void IncluirClassificacao(long taxonomiaId, long privacidadeId, string paraQueServe, string palavrasChave, string nome, bool milestone)
        {
            // Goes through SalvarClassificacao so the name, taxonomy and confidentiality checks
            // still run; Id is left at 0, so this always inserts.
            SalvarClassificacao(new ClassificacaoTaxonomia
            {
                Nome = nome,
                TaxonomiaId = taxonomiaId,
                Privacidade = new Privacidade { Id = (int)privacidadeId },
                ParaQueServe = paraQueServe,
                PalavrasChave = palavrasChave,
                Milestone = milestone
            });
        }

        /// <summary>
        /// Troca a classificação (e, com ela, a taxonomia) do documento ou template.
        /// </summary>
        public void AtualizarDadosTaxonomia(long arquivoId, long classificacaoTaxonomiaId)
        {
            // A zero id is rejected before the arquivo table is touched.
            Validar(new[] { classificacaoTaxonomiaId == 0 ? string.Format(Comum.DeveSerPreenchida, "Classificação") : null });

            // Execute returns the number of rows changed.
            var alterados = Conexao.Execute("update arquivo set classificacao_taxonomia_id = @classificacaoTaxonomiaId where id = @arquivoId",
                                            new { arquivoId, classificacaoTaxonomiaId });

            // A count of 0 means no arquivo has that id. Nothing was changed, so there is nothing
            // to undo before reporting not found.
            Validar(new[] { alterados == 0 ? string.Format(Comum.NaoEncontrado, "Arquivo") : null });
        }
    }
}
