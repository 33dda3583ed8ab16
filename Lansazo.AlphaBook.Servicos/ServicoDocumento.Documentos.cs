/*
 * Lists project documents and templates, either through folder-style navigation or through a
 * search, returns one document's detail, and pages through its version history. Navegar serves
 * both listing entry points. A term or an id list gives a flat list of matches. With no
 * department, it lists the departments. With a department, it lists taxonomies as folders. With a
 * taxonomy as well, that taxonomy's documents follow its child folders. SelectDocumento carries
 * the template, project and visibility filters that every document query starts from. Callers
 * append further "and" clauses and the order. ObterDetalheDocumento combines a detail query with
 * ServicoTaxonomia and ListarTaxonomiaDocumentos.
 */
using System.Collections.Generic;
using System.Linq;
using Dapper;
using Lansazo.AlphaBook.Dominio.DTO;
using Lansazo.AlphaBook.Dominio.Mensagens;

namespace Lansazo.AlphaBook.Servicos
{
    /// <summary>
    /// Documentos dos projetos e templates (J39, J40). A navegação vai do departamento às
    /// taxonomias ligadas a ele, e de cada taxonomia às filhas e aos documentos das classificações
    /// dela. O usuário vê os documentos de classificação pública, os que enviou e os das
    /// taxonomias do seu departamento.
    /// </summary>
    public partial class ServicoDocumento
    {
        /// <summary>
        /// Ends inside an open where clause so callers can append "and ..." conditions and an order
        /// by. It needs the parameters template, projetoId, usuarioId and departamentoUsuarioId.
        /// The ::bigint cast gives a null projetoId a type, so "is null" switches the project
        /// filter off. A document is visible when its classification has privacy id 1, when the
        /// user uploaded it, or when its taxonomy is linked to the user's department.
        /// </summary>
        private const string SelectDocumento =
            @"select a.id, a.nome_original as Nome, false as Pasta, c.taxonomia_id as TaxonomiaId, c.nome as Classificacao, a.referencia,
                     a.arquivo_stream_id as IdStream, coalesce(a.postagem_id, 0) as PostagemId,
                     u.nome || ' ' || coalesce(u.sobrenome, '') as Usuario, a.data_criacao as DataCriacao, a.tamanho
                from arquivo a
                join classificacao_taxonomia c on c.id = a.classificacao_taxonomia_id
                join taxonomia t on t.id = c.taxonomia_id
                left join usuario u on u.id = a.usuario_id
               where t.template = @template
                 and (@projetoId::bigint is null or exists (select 1 from postagem_projeto pp where pp.postagem_id = a.postagem_id and pp.projeto_id = @projetoId))
                 and (c.privacidade_id = 1 or a.usuario_id = @usuarioId
                      or exists (select 1 from taxonomia_departamento td where td.taxonomia_id = t.id and td.departamento_id = @departamentoUsuarioId)) ";

        /// <summary>
        /// Documentos do projeto (sem projeto, de todos): com termo ou ids (separados por vírgula),
        /// a busca; senão o nível da navegação (o nível só acompanha a tela).
        /// </summary>
        public IEnumerable<DocumentoDto> ListarDocumentosProjeto(int nivel, long? projetoId, long usuarioId, long departamentoUsuarioId, long? departamentoId, long? taxonomiaId, string termo, string idsDocumentos)
        {
            return Navegar(false, projetoId, usuarioId, departamentoUsuarioId, departamentoId, taxonomiaId, termo, idsDocumentos);
        }

        /// <summary>
        /// Templates, como os documentos (de todos os projetos e postagens).
        /// </summary>
        public IEnumerable<DocumentoDto> ListarTemplates(int nivel, long usuarioId, long? departamentoId, long? taxonomiaId, string termo, string idsTemplates)
        {
            // The caller gives no department for templates, so the user's department is read from
            // usuario to feed the visibility filter.
            var departamentoUsuarioId = Conexao.ExecuteScalar<long>("select departamento_id from usuario where id = @usuarioId", new { usuarioId });
            // A null projetoId turns off the project filter in SelectDocumento, so templates come
            // from every project and post.
            return Navegar(true, null, usuarioId, departamentoUsuarioId, departamentoId, taxonomiaId, termo, idsTemplates);
        }

        private IEnumerable<DocumentoDto> Navegar(bool template, long? projetoId, long usuarioId, long departamentoUsuarioId, long? departamentoId, long? taxonomiaId, string termo, string ids)
        {
            // Splits the comma list, trims each part, and keeps only positive numbers. For example
            // "12, x,0,7" becomes [12, 7], and a null ids becomes an empty array.
            var listaIds = (ids ?? "").Split(',').Select(i => { long id; return long.TryParse(i.Trim(), out id) ? id : 0; }).Where(i => i > 0).ToArray();
            // The term is wrapped in % for a substring ilike, so a null or blank term becomes "%%"
            // and does not narrow the search.
            var parametros = new { template, projetoId, usuarioId, departamentoUsuarioId, departamentoId, taxonomiaId, listaIds, termo = "%" + (termo ?? "").Trim() + "%" };

            // Search mode takes priority over navigation, and departamentoId and taxonomiaId are
            // ignored here. With ids and no term, only the id filter narrows the result. With a
            // term and no ids, cardinality 0 lets every id through. For example, ids "5,9" return
            // documents 5 and 9 if the user may see them.
            if (!string.IsNullOrWhiteSpace(termo) || listaIds.Length > 0)
                return Conexao.Query<DocumentoDto>(SelectDocumento +
                    @"and (a.nome_original || ' ' || c.nome || ' ' || coalesce(c.palavras_chave, '')) ilike @termo
                      and (cardinality(@listaIds) = 0 or a.id = any(@listaIds))
                    order by a.nome_original", parametros);

            // At the top level, departments appear as folders, but only those linked to at least
            // one taxonomy of the requested kind.
            if (departamentoId == null)
                return Conexao.Query<DocumentoDto>(
                    @"select d.id, d.nome, true as Pasta, d.id as DepartamentoId from departamento d
                       where exists (select 1 from taxonomia_departamento td join taxonomia t on t.id = td.taxonomia_id
                                      where td.departamento_id = d.id and t.template = @template)
                       order by d.nome", parametros);

            // "is not distinct from" makes a null taxonomiaId match the root taxonomies, whose
            // parent is null, which "=" would not. Each taxonomy listed must itself be linked to
            // the department.
            var pastas = Conexao.Query<DocumentoDto>(
                @"select t.id, t.nome, true as Pasta, @departamentoId as DepartamentoId, t.id as TaxonomiaId from taxonomia t
                   where t.template = @template and t.taxonomia_pai_id is not distinct from @taxonomiaId::bigint
                     and exists (select 1 from taxonomia_departamento td where td.taxonomia_id = t.id and td.departamento_id = @departamentoId)
                   order by t.nome", parametros);

            // At a department's root there are only folders and no documents.
            if (taxonomiaId == null)
                return pastas;

            // Inside a taxonomy, its child folders come first and then its own documents by name.
            return pastas.Concat(Conexao.Query<DocumentoDto>(SelectDocumento + "and t.id = @taxonomiaId order by a.nome_original", parametros));
        }

        /// <summary>
        /// O documento (ou template, com template) com a classificação e a taxonomia dele e as
        /// classificações dessa taxonomia.
        /// </summary>
        public DocumentoDetalheDto ObterDetalheDocumento(long arquivoId, bool template)
        {
            // The left join on the principal postagem_projeto gives the main project, or 0 when
            // there is none. Versoes counts the history rows. Asking for a template as a document,
            // or the reverse, finds no row because of the template filter.
            var arquivo = Conexao.QuerySingleOrDefault<ArquivoInfoDto>(
                @"select a.id as IdArquivo, a.nome_original as NomeOriginal, a.referencia, a.arquivo_stream_id as IdStream,
                         coalesce(a.postagem_id, 0) as PostagemId, coalesce(pp.projeto_id, 0) as ProjetoId,
                         a.classificacao_taxonomia_id as ClassificacaoTaxonomiaId, a.observacao,
                         u.nome || ' ' || coalesce(u.sobrenome, '') as Usuario, a.data_criacao as DataCriacao, a.tamanho,
                         (select count(*)::int from historico_arquivo h where h.arquivo_id = a.id) as Versoes
                    from arquivo a
                    join classificacao_taxonomia c on c.id = a.classificacao_taxonomia_id
                    join taxonomia t on t.id = c.taxonomia_id
                    left join usuario u on u.id = a.usuario_id
                    left join postagem_projeto pp on pp.postagem_id = a.postagem_id and pp.principal
                   where a.id = @arquivoId and t.template = @template", new { arquivoId, template });

            // When no row matched, Validar is given the not-found message; the lines after this
            // read arquivo's fields.
            Validar(new[] { arquivo == null ? string.Format(Comum.NaoEncontrado, "Documento") : null });

            using (var taxonomias = new ServicoTaxonomia())
            {
                var classificacao = taxonomias.ObterClassificacaoTaxonomia(arquivo.ClassificacaoTaxonomiaId);

                // ListarTaxonomiaDocumentos is filtered to the classification's taxonomy and asked
                // for page 1 of size 1, so it yields that single taxonomy with its parent name and
                // department ids.
                return new DocumentoDetalheDto
                {
                    Arquivo = arquivo,
                    ClassificacaoTaxonomia = classificacao,
                    Taxonomia = ListarTaxonomiaDocumentos(classificacao.IdTaxonomia, null, null, null, null, 1, 1, template).FirstOrDefault(),
                    Classificacoes = taxonomias.ListarClassificacoesTaxonomia(classificacao.IdTaxonomia)
                };
            }
        }

        /// <summary>
        /// As versões do arquivo (Versao pela ordem de inclusão), paginadas. Ordenação: 0 versão,
        /// 1 nome, 2 data.
        /// </summary>
        public IEnumerable<HistoricoArquivoDto> ListarHistoricoArquivo(long arquivoId, int? ordenacao, int? tipo, int pagina)
        {
            // DynamicParameters is used because Paginar adds its own parameters to it.
            var parametros = new DynamicParameters(new { arquivoId });

            // Versao counts the same file's rows with id at most this one, so the first inserted
            // is version 1 whatever the sort or page. For example, history ids 10, 14 and 20 are
            // versions 1, 2 and 3 even when listed by name.
            var sql =
                @"select h.id as HistoricoId, h.arquivo_id as IdArquivo, h.nome_arquivo as NomeArquivo, h.referencia, h.arquivo_stream_id as IdStream,
                         h.tamanho, h.observacao, coalesce(h.postagem_id, 0) as PostagemId, h.data_criacao as DataCriacao,
                         u.nome || ' ' || coalesce(u.sobrenome, '') as Usuario,
                         (select count(*)::int from historico_arquivo x where x.arquivo_id = h.arquivo_id and x.id <= h.id) as Versao
                    from historico_arquivo h
                    left join usuario u on u.id = h.usuario_id
                   where h.arquivo_id = @arquivoId" +
                Ordenar(ordenacao, tipo, "h.id", "h.nome_arquivo", "h.data_criacao") +
                Paginar(parametros, pagina, null);

            return Conexao.Query<HistoricoArquivoDto>(sql, parametros);
        }
    }
}
