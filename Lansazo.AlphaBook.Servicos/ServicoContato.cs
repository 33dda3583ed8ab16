using System.Collections.Generic;
using System.Data;
using System.Linq;
using Dapper;
using Lansazo.AlphaBook.Dominio;
using Lansazo.AlphaBook.Dominio.DTO;
using Lansazo.AlphaBook.Dominio.Mensagens;
using Lansazo.AlphaBook.Servicos.Contratos;

namespace Lansazo.AlphaBook.Servicos
{
    public partial class ServicoContato : ServicoBase, IServicoContato
    {
        private const string SelectCategoria =
            @"select c.id, c.nome, c.categoria_pai_id as CategoriaPaiId, p.nome as NomeCategoriaPai
                from categoria_contato c
                left join categoria_contato p on p.id = c.categoria_pai_id ";

        /// <summary>
        /// Todas as categorias, por nome (para a escolha da categoria pai).
        /// </summary>
        public IEnumerable<Categoria> ListarCategoria()
        {
            return Conexao.Query<Categoria>(SelectCategoria + "order by c.nome");
        }

        /// <summary>
        /// Categorias cujo nome contém o termo, paginadas; ordenacao 0 pelo nome, 1 pelo nome da categoria pai.
        /// </summary>
        public IEnumerable<Categoria> ListarCategoriasContato(string termo, int? ordenacao, int pagina, int? tamanhoPagina)
        {
            var parametros = new DynamicParameters();
            parametros.Add("termo", termo, DbType.String);

            var sql = SelectCategoria + "where @termo is null or c.nome ilike '%' || @termo || '%'"
                      + Ordenar(ordenacao, null, "c.nome", "p.nome")
                      + Paginar(parametros, pagina, tamanhoPagina);

            return Conexao.Query<Categoria>(sql, parametros);
        }

        public Categoria ObterCategoria(int categoriaId)
        {
            return Conexao.QuerySingleOrDefault<Categoria>(SelectCategoria + "where c.id = @categoriaId", new { categoriaId });
        }

        /// <summary>
        /// Insere (Id 0) ou altera a categoria; devolve o id dela.
        /// </summary>
        public int SalvarCategoriaContato(Categoria categoria)
        {
            Validar(new[] { Obrigatorio(categoria.Nome, "Nome") });

            var parametros = new { categoria.Id, Nome = categoria.Nome.Trim(), categoria.CategoriaPaiId };

            if (categoria.Id == 0)
                return Conexao.ExecuteScalar<int>(
                    "insert into categoria_contato (nome, categoria_pai_id) values (@Nome, @CategoriaPaiId) returning id", parametros);

            Conexao.Execute("update categoria_contato set nome = @Nome, categoria_pai_id = @CategoriaPaiId where id = @Id", parametros);
            return categoria.Id;
        }

        /// <summary>
        /// Não exclui a categoria que tem contatos ou categorias filhas.
        /// </summary>
        public void ExcluirCategoriaContato(Categoria categoria)
        {
            Validar(new[] { ExistemContatosAssociados(categoria) ? Comum.NaoPodeSerExcluidoItensAssociados : null });

            Conexao.Execute("delete from categoria_contato where id = @Id", new { categoria.Id });
        }

        /// <summary>
        /// Verdadeiro quando algum contato tem a categoria ou alguma categoria a tem como pai.
        /// </summary>
        public bool ExistemContatosAssociados(Categoria categoria)
        {
            return Conexao.ExecuteScalar<bool>(
                @"select exists (select 1 from contato where categoria_id = @Id)
                      or exists (select 1 from categoria_contato where categoria_pai_id = @Id)",
                new { categoria.Id });
        }

        /// <summary>
        /// Contatos paginados (exportacao: todos), pelos filtros dados (nulos não filtram): estados
        /// (siglas separadas por vírgula) e cidade do contato, categoria, primeira letra e termo no
        /// nome, ids separados por vírgula, contatos dos projetos de que o usuário é responsável
        /// (meusProjetos) ou que ele segue (projetosSeguidos). Com o projeto, contatosDoProjeto
        /// escolhe os contatos dele (o principal primeiro) ou os que ainda não são dele. Os tipos de
        /// contato (ids de categoria separados por vírgula) filtram a categoria do contato.
        /// </summary>
        public IEnumerable<ContatoDto> ListarContatos(int usuarioId, int pagina, string tiposContato, string estados, string cidade, bool? meusProjetos,
                                                      bool? projetosSeguidos, long? categoriaId, string letra, long? projetoId, string termo,
                                                      bool contatosDoProjeto, string idsContatos, int tamanhoPagina, bool exportacao)
        {
            var parametros = new DynamicParameters(new { usuarioId, categoriaId, projetoId, contatosDoProjeto, meusProjetos, projetosSeguidos });
            parametros.Add("estados", string.IsNullOrEmpty(estados) ? null : estados.Split(','));
            parametros.Add("tipos", string.IsNullOrEmpty(tiposContato) ? null : tiposContato.Split(',').Select(int.Parse).ToArray());
            parametros.Add("ids", string.IsNullOrEmpty(idsContatos) ? null : idsContatos.Split(',').Select(long.Parse).ToArray());
            parametros.Add("cidade", cidade, DbType.String);
            parametros.Add("letra", letra, DbType.String);
            parametros.Add("termo", termo, DbType.String);

            var sql = @"select c.id, c.nome, cc.nome as Categoria, ci.nome as Cidade, coalesce(pc.principal, false) as Principal
                          from contato c
                          left join categoria_contato cc on cc.id = c.categoria_id
                          left join cidade ci on ci.id = c.cidade_id
                          left join projeto_contato pc on pc.contato_id = c.id and pc.projeto_id = @projetoId
                         where (@projetoId::bigint is null or (pc.contato_id is not null) = @contatosDoProjeto)
                           and (cast(@estados as text[]) is null or coalesce(ci.uf_id, c.uf_id) = any(cast(@estados as text[])))
                           and (@cidade is null or ci.nome ilike '%' || @cidade || '%')
                           and (@categoriaId::bigint is null or c.categoria_id = @categoriaId)
                           and (cast(@tipos as int[]) is null or c.categoria_id = any(cast(@tipos as int[])))
                           and (@letra is null or upper(left(c.nome, 1)) = upper(@letra))
                           and (@termo is null or c.nome ilike '%' || @termo || '%')
                           and (cast(@ids as bigint[]) is null or c.id = any(cast(@ids as bigint[])))
                           and (not coalesce(@meusProjetos::boolean, false) or exists (
                                select 1 from projeto_contato x join projeto p on p.id = x.projeto_id
                                 where x.contato_id = c.id and p.usuario_responsavel_id = @usuarioId))
                           and (not coalesce(@projetosSeguidos::boolean, false) or exists (
                                select 1 from projeto_contato x join projeto_seguidor s on s.projeto_id = x.projeto_id
                                 where x.contato_id = c.id and s.usuario_id = @usuarioId))
                         order by coalesce(pc.principal, false) desc, c.nome"
                      + (exportacao ? "" : Paginar(parametros, pagina, tamanhoPagina));

            return Conexao.Query<ContatoDto>(sql, parametros);
        }

        public void AssociarProjetos(long contatoId, IEnumerable<long> projetos)
        {
            Conexao.Execute("insert into projeto_contato (projeto_id, contato_id) values (@projetoId, @contatoId) on conflict do nothing",
                            projetos.Select(projetoId => new { projetoId, contatoId }));
        }

        /// <summary>
        /// Tira o contato dos projetos dados, ou de todos (todosProjetos).
        /// </summary>
        public void DissociarProjetos(long contatoId, IEnumerable<long> projetos, bool todosProjetos)
        {
            Conexao.Execute("delete from projeto_contato where contato_id = @contatoId and (@todosProjetos or projeto_id = any(@projetos))",
                            new { contatoId, todosProjetos, projetos = projetos.ToArray() });
        }

        /// <summary>
        /// O contato principal do projeto (J23); null quando o projeto não tem um.
        /// </summary>
        public ContatoDto ObterContatoPrincipalProjeto(long projetoId)
        {
            return Conexao.QuerySingleOrDefault<ContatoDto>(
                @"select c.id, c.nome, cc.nome as Categoria, ci.nome as Cidade, pc.principal
                    from projeto_contato pc
                    join contato c on c.id = pc.contato_id
                    left join categoria_contato cc on cc.id = c.categoria_id
                    left join cidade ci on ci.id = c.cidade_id
                   where pc.projeto_id = @projetoId and pc.principal", new { projetoId });
        }
    }
}
