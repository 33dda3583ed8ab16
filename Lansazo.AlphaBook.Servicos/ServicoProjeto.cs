/*
 * Lists, reads, saves and deletes project statuses, links, uses and products with Dapper SQL on
 * the shared Conexao connection. Each listing builds its query by appending Ordenar for the chosen
 * sort column and Paginar, which also adds the paging values to the same DynamicParameters. Save
 * methods first pass the required-field messages to Validar, then insert when the id marks a new
 * row and update otherwise. Deletes run directly by id with no checks.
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
    public partial class ServicoProjeto : ServicoBase, IServicoProjeto
    {
        #region Status de projeto

        /// <summary>
        /// Status de projeto com o nome do departamento; cada filtro só vale quando informado
        /// (termo: parte do nome). Ordenação: 0 nome, 1 departamento.
        /// </summary>
        public IEnumerable<StatusProjetoDto> ListarStatusProjetos(long? statusId, long? departamentoId, string termo, int? ordenacao, int? tipo, int pagina, int? tamanhoPagina)
        {
            // The term is wrapped in % for ilike. "obra" becomes "%obra%" and matches "Em obra" in
            // any case, while a null term becomes "%%" and matches every non-null name.
            var parametros = new DynamicParameters(new { statusId, departamentoId, termo = "%" + (termo ?? "") + "%" });

            // The ::bigint casts give the null parameters a type, so "is null" can switch off a
            // filter that was not supplied.
            var sql = @"select s.id, s.nome, s.final, s.departamento_id as DepartamentoId, d.nome as NomeDepartamento
                          from status_projeto s
                          join departamento d on d.id = s.departamento_id
                         where (@statusId::bigint is null or s.id = @statusId)
                           and (@departamentoId::bigint is null or s.departamento_id = @departamentoId)
                           and s.nome ilike @termo"
                      + Ordenar(ordenacao, tipo, "s.nome", "d.nome")
                      + Paginar(parametros, pagina, tamanhoPagina);

            return Conexao.Query<StatusProjetoDto>(sql, parametros).ToList();
        }

        public void SalvarStatusProjeto(StatusProjeto status)
        {
            // The department must be chosen with a non-zero id. Status.Departamento.Id is read
            // just below, only after this check.
            Validar(new[]
            {
                Obrigatorio(status.Nome, "Nome"),
                status.Departamento == null || status.Departamento.Id == 0 ? string.Format(Comum.DeveSerSelecionado, "Departamento") : null
            });

            var parametros = new { status.Id, status.Nome, status.Final, DepartamentoId = status.Departamento.Id };

            // An id of 0 means a new row. After the insert, the id of the object passed in is not
            // updated.
            if (status.Id == 0)
                Conexao.Execute("insert into status_projeto (nome, final, departamento_id) values (@Nome, @Final, @DepartamentoId)", parametros);
            else
                Conexao.Execute("update status_projeto set nome = @Nome, final = @Final, departamento_id = @DepartamentoId where id = @Id", parametros);
        }

        public void ExcluirStatusProjeto(StatusProjeto status)
        {
            Conexao.Execute("delete from status_projeto where id = @Id", new { status.Id });
        }

        #endregion

        #region Links

        /// <summary>
        /// Left join keeps links without an icon, with NomeIcone null. Coalesce turns their missing
        /// icon into IconeId 0, the same 0 that SalvarLink turns back into NULL.
        /// </summary>
        internal const string SelectLink =
            @"select l.id, l.nome, l.url, coalesce(l.icone_link_id, 0) as IconeId, i.nome as NomeIcone
                from link l
                left join icone_link i on i.id = l.icone_link_id ";

        /// <summary>
        /// Links cujo nome contém o termo (vazio: todos). Ordenação: 0 nome, 1 url, 2 ícone.
        /// </summary>
        public IEnumerable<LinkDto> ListarLink(int ordenacao, int tipo, int pagina, string termo)
        {
            var parametros = new DynamicParameters(new { termo = "%" + (termo ?? "") + "%" });

            // Paginar gets null as the page size, so it applies its own default.
            var sql = SelectLink + "where l.nome ilike @termo"
                      + Ordenar(ordenacao, tipo, "l.nome", "l.url", "i.nome")
                      + Paginar(parametros, pagina, null);

            return Conexao.Query<LinkDto>(sql, parametros).ToList();
        }

        public LinkDto ObterLink(int linkId)
        {
            // Returns null when no link has the id.
            return Conexao.QueryFirstOrDefault<LinkDto>(SelectLink + "where l.id = @linkId", new { linkId });
        }

        public IEnumerable<IconeLink> ListarIconesLink()
        {
            return Conexao.Query<IconeLink>("select id, nome, classe from icone_link order by nome").ToList();
        }

        /// <summary>
        /// Grava o link com o usuário que o salvou; sem ícone escolhido (0), o link fica sem ícone.
        /// </summary>
        public void SalvarLink(Link link)
        {
            Validar(new[]
            {
                Obrigatorio(link.Nome, "Nome"),
                Obrigatorio(link.Url, "Url")
            });

            // No icon, or an icon with id 0, is sent as 0, and nullif(@IconeId, 0) stores it as
            // NULL.
            var parametros = new { link.Id, link.Nome, link.Url, IconeId = link.Icone == null ? 0 : link.Icone.Id, link.UsuarioId };

            // On update, usuario_id is overwritten with the user doing this save.
            if (link.Id == 0)
                Conexao.Execute(@"insert into link (nome, url, icone_link_id, usuario_id)
                                  values (@Nome, @Url, nullif(@IconeId, 0), @UsuarioId)", parametros);
            else
                Conexao.Execute(@"update link set nome = @Nome, url = @Url, icone_link_id = nullif(@IconeId, 0), usuario_id = @UsuarioId
                                   where id = @Id", parametros);
        }

        public void RemoverLink(int linkId)
        {
            Conexao.Execute("delete from link where id = @linkId", new { linkId });
        }

        #endregion

        #region Usos

        /// <summary>
        /// Ordenação: 0 nome, 1 padrão.
        /// </summary>
        public IEnumerable<Uso> PesquisarUsos(int ordenacao, int tipo, int pagina)
        {
            // Starts empty so that Paginar has a parameter set to add its paging values to.
            var parametros = new DynamicParameters();

            var sql = "select id, nome, padrao from uso"
                      + Ordenar(ordenacao, tipo, "nome", "padrao")
                      + Paginar(parametros, pagina, null);

            return Conexao.Query<Uso>(sql, parametros).ToList();
        }

        public Uso ObterUso(int id)
        {
            return Conexao.QueryFirstOrDefault<Uso>("select id, nome, padrao from uso where id = @id", new { id });
        }

        public void SalvarUso(Uso uso)
        {
            Validar(new[] { Obrigatorio(uso.Nome, "Nome") });

            // Unlike statuses and links, any id ≤ 0 means insert here. The entity itself is the
            // parameter object, and Dapper binds @Nome, @Padrao and @Id from its properties.
            if (uso.Id <= 0)
                Conexao.Execute("insert into uso (nome, padrao) values (@Nome, @Padrao)", uso);
            else
                Conexao.Execute("update uso set nome = @Nome, padrao = @Padrao where id = @Id", uso);
        }

        public void ExcluirUso(int id)
        {
            // Deletes by id with no check for other data that uses this use.
            Conexao.Execute("delete from uso where id = @id", new { id });
        }

        #endregion

        #region Produtos

        public IEnumerable<Produto> PesquisarProdutos(int ordenacao, int tipo, int pagina)
        {
            var parametros = new DynamicParameters();

            var sql = "select id, nome from produto"
                      + Ordenar(ordenacao, tipo, "nome")
                      + Paginar(parametros, pagina, null);

            return Conexao.Query<Produto>(sql, parametros).ToList();
        }

        public Produto ObterProduto(int id)
        {
            return Conexao.QueryFirstOrDefault<Produto>("select id, nome from produto where id = @id", new { id });
        }

        public void SalvarProduto(Produto produto)
        {
            Validar(new[] { Obrigatorio(produto.Nome, "Nome") });

            // Id ≤ 0 inserts a product; otherwise its name is updated.
            if (produto.Id <= 0)
                Conexao.Execute("insert into produto (nome) values (@Nome)", produto);
            else
                Conexao.Execute("update produto set nome = @Nome where id = @Id", produto);
        }

        public void ExcluirProduto(int id)
        {
            // Deletes by id with no check for projects that use this product.
            Conexao.Execute("delete from produto where id = @id", new { id });
        }

        #endregion
    }
}
