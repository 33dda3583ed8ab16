using System.Collections.Generic;
using System.Data;
using Dapper;
using Lansazo.AlphaBook.Dominio;
using Lansazo.AlphaBook.Dominio.DTO;
using Lansazo.AlphaBook.Dominio.Mensagens;
using Lansazo.AlphaBook.Servicos.Contratos;

namespace Lansazo.AlphaBook.Servicos
{
    public class ServicoContato : ServicoBase, IServicoContato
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
    }
}
