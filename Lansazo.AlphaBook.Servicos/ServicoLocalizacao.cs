/*
 * Queries and maintains cities and states (UF). Consultar is the shared path for city reads: it
 * puts SelectCidade in front of the caller's where, order and paging text, and splits each row
 * into a Cidade and its UF. Saving inserts or updates by Id. Deleting first asks
 * ExistemItensAssociadosCidade whether the city is still in use. Validation messages are passed to
 * Validar as an array where null means the check passed.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Dapper;
using Lansazo.AlphaBook.Dominio.DTO;
using Lansazo.AlphaBook.Dominio.Localizacao;
using Lansazo.AlphaBook.Dominio.Mensagens;
using Lansazo.AlphaBook.Servicos.Contratos;

namespace Lansazo.AlphaBook.Servicos
{
    public partial class ServicoLocalizacao : ServicoBase, IServicoLocalizacao
    {
        /// <summary>
        /// Column order matters: the city's columns end at cidade_alvo and the second id (u.id)
        /// starts the UF part of the row, so a column added after u.id is mapped to UF, not to
        /// Cidade.
        /// </summary>
        private const string SelectCidade =
            @"select c.id, c.nome, c.latitude, c.longitude, c.cidade_alvo as CidadeAlvo, u.id, u.nome
                from cidade c
                join uf u on u.id = c.uf_id ";

        private IEnumerable<Cidade> Consultar(string sql, object parametros)
        {
            // Dapper splits each row at the second "id" column by default, giving one Cidade and
            // one UF; the lambda attaches the UF to the city and returns the city as the row's
            // result.
            return Conexao.Query<Cidade, UF, Cidade>(SelectCidade + sql,
                (cidade, uf) =>
                {
                    cidade.UF = uf;
                    return cidade;
                }, parametros);
        }

        public IEnumerable<UF> ListarUf()
        {
            return Conexao.Query<UF>("select id, nome from uf order by nome");
        }

        /// <summary>
        /// Cidades paginadas, filtradas pelas siglas de estados separadas por vírgula ("SP,RJ"), pela
        /// primeira letra do nome e por um termo contido no nome; ordenacao: 0 nome, 1 estado,
        /// 2 latitude, 3 longitude.
        /// </summary>
        public IEnumerable<Cidade> ListarCidades(int pagina, string estados, char? letra, string termo, int? tamanhoPagina, int? ordenacao, int? tipo)
        {
            var parametros = new DynamicParameters();
            // An empty string becomes null so that "cast(@estados as text[]) is null" turns the
            // state filter off; "SP,RJ" becomes ["SP","RJ"] and is matched with any().
            parametros.Add("estados", string.IsNullOrEmpty(estados) ? null : estados.Split(','));
            // The explicit DbType.String keeps the parameter typed as text even when its value is
            // null.
            parametros.Add("letra", letra.HasValue ? letra.Value.ToString() : null, DbType.String);
            parametros.Add("termo", termo, DbType.String);

            // Each filter that is null lets every row through. Example: letra 'a' and termo
            // "campo" keep "Americana" only if its name also contains "campo" in any case, since
            // ilike ignores case. Paginar gets the same parameter set that Consultar later sends.
            var sql = @"where (cast(@estados as text[]) is null or c.uf_id = any(cast(@estados as text[])))
                          and (@letra is null or upper(left(c.nome, 1)) = upper(@letra))
                          and (@termo is null or c.nome ilike '%' || @termo || '%')"
                      + Ordenar(ordenacao, tipo, "c.nome", "u.nome", "c.latitude", "c.longitude")
                      + Paginar(parametros, pagina, tamanhoPagina);

            return Consultar(sql, parametros);
        }

        public Cidade ObterCidadePorId(int cidadeId)
        {
            // SingleOrDefault gives null when no row matches and throws if more than one does.
            return Consultar("where c.id = @cidadeId", new { cidadeId }).SingleOrDefault();
        }

        /// <summary>
        /// Insere (Id 0) ou altera a cidade; o nome e o estado são obrigatórios.
        /// </summary>
        public void SalvarCidade(Cidade cidade)
        {
            // The state's Id is its sigla and is stored in cidade.uf_id; a missing UF gives null,
            // which the check below reports.
            var siglaEstado = cidade.UF == null ? null : cidade.UF.Id;

            Validar(new[]
            {
                Obrigatorio(cidade.Nome, "Nome"),
                string.IsNullOrWhiteSpace(siglaEstado) ? string.Format(Comum.DeveSerSelecionado, "Estado") : null
            });

            var parametros = new { cidade.Id, Nome = cidade.Nome.Trim(), SiglaEstado = siglaEstado, cidade.Latitude, cidade.Longitude };

            // Id 0 means a new city. Neither statement writes cidade_alvo, so an update keeps its
            // current value.
            if (cidade.Id == 0)
                Conexao.Execute(
                    "insert into cidade (nome, uf_id, latitude, longitude) values (@Nome, @SiglaEstado, @Latitude, @Longitude)", parametros);
            else
                Conexao.Execute(
                    "update cidade set nome = @Nome, uf_id = @SiglaEstado, latitude = @Latitude, longitude = @Longitude where id = @Id", parametros);
        }

        /// <summary>
        /// Não exclui a cidade que tem contatos.
        /// </summary>
        public void ExcluirCidade(Cidade cidade)
        {
            // The usage check runs before the delete. A city still linked to a contact, project,
            // appointment or user gets the associated-items message.
            Validar(new[] { ExistemItensAssociadosCidade(cidade) ? Comum.NaoPodeSerExcluidoItensAssociados : null });

            Conexao.Execute("delete from cidade where id = @Id", new { cidade.Id });
        }

        /// <summary>
        /// Verdadeiro quando algum contato, projeto, compromisso ou usuário (cidade base) está na cidade.
        /// </summary>
        public bool ExistemItensAssociadosCidade(Cidade cidade)
        {
            // The four exists tests run in one statement. A project counts whether the city is its
            // main one or its secondary one.
            return Conexao.ExecuteScalar<bool>(
                @"select exists (select 1 from contato where cidade_id = @Id)
                      or exists (select 1 from projeto where @Id in (cidade_id, cidade_secundaria_id))
                      or exists (select 1 from compromisso where cidade_id = @Id)
                      or exists (select 1 from usuario where cidade_base_id = @Id)", new { cidade.Id });
        }

        /// <summary>
        /// Cidades com a chave no nome, pelo nome (a busca de cidades por nome).
        /// </summary>
        public IEnumerable<LocalidadeDto> ListarLocalidades(string chave)
        {
            var parametros = new DynamicParameters();
            // A null chave makes "@chave is null" true and lists every city. Each row has the
            // constant Tipo 'C' and the state sigla as Classificador.
            parametros.Add("chave", chave, DbType.String);

            return Conexao.Query<LocalidadeDto>(
                @"select id, nome, 'C' as Tipo, uf_id as Classificador from cidade
                   where @chave is null or nome ilike '%' || @chave || '%' order by nome", parametros);
        }
    }
}
