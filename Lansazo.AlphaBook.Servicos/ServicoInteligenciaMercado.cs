/*
 * Keeps market parameters per city and imports them from an .xlsx file in two steps.
 * SalvarPlanilha reads and validates the sheet, then stores a pending carga_mercado with its valid
 * rows in carga_mercado_linha and its errors as joined text. EfetivarImportacao refuses a load
 * with errors; otherwise, in one transaction, it replaces the parameter_mercado rows of the load's
 * cities, copies the target-city flag and stamps the load. CancelarUpload drops a pending load.
 * ColunasNumericas drives the header check, the cell reading, the select, the insert and the sort
 * columns. Listing and export share SelectParametros and Filtros.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using ClosedXML.Excel;
using Dapper;
using Lansazo.AlphaBook.Dominio;
using Lansazo.AlphaBook.Dominio.DTO;
using Lansazo.AlphaBook.Dominio.DTO.InteligenciaMercado;
using Lansazo.AlphaBook.Dominio.Mensagens;
using Lansazo.AlphaBook.Servicos.Contratos;

namespace Lansazo.AlphaBook.Servicos
{
    /// <summary>
    /// Parâmetros de mercado por cidade e sua importação de uma planilha .xlsx: a primeira linha da
    /// primeira aba tem os títulos das colunas (UF, Cidade, Região Metropolitana, Cidade Alvo e as
    /// numéricas), cada linha seguinte uma cidade cadastrada (sigla da UF e nome).
    /// </summary>
    public class ServicoInteligenciaMercado : ServicoBase, IServicoInteligenciaMercado
    {
        /// <summary>
        /// MensagemLinha prefixes each error with its sheet row, for example "Linha 3: O campo
        /// População deve ser um número.".
        /// </summary>
        private const string MensagemColunas = "A planilha deve ter na primeira linha as colunas: {0}.";
        private const string MensagemNumero = "O campo {0} deve ser um número.";
        private const string MensagemCidadeAlvo = "O campo Cidade Alvo deve ser Sim ou Não.";
        private const string MensagemLinha = "Linha {0}: {1}";
        private const string MensagemPlanilhaComErros = "A planilha tem erros e não pode ser importada.";

        /// <summary>
        /// Text cells are parsed with pt-BR conventions, so "1.234,5" reads as 1234.5.
        /// </summary>
        private static readonly CultureInfo Cultura = CultureInfo.GetCultureInfo("pt-BR");

        /// <summary>
        /// As colunas numéricas, da quinta em diante: título na planilha, propriedade de
        /// ParametroMercadoDTO e coluna de parametro_mercado.
        /// </summary>
        private static readonly string[][] ColunasNumericas =
        {
            new[] { "População", "nuPopulacao", "populacao" },
            new[] { "Taxa Crescimento Populacional", "nuTaxaCrescimento", "taxa_crescimento" },
            new[] { "Total Domicílios", "nuDomiciliosTotal", "domicilios_total" },
            new[] { "Domicílios Classe A", "nuDomiciliosClasseA", "domicilios_classe_a" },
            new[] { "Domicílios Classe B", "nuDomiciliosClasseB", "domicilios_classe_b" },
            new[] { "Domicílios Classe C1", "nuDomiciliosClasseC1", "domicilios_classe_c1" },
            new[] { "Domicílios Classe C2", "nuDomiciliosClasseC2", "domicilios_classe_c2" },
            new[] { "Domicílios Classe C3", "nuDomiciliosClasseC3", "domicilios_classe_c3" },
            new[] { "Domicílios Classe DE", "nuDomiciliosClasseDE", "domicilios_classe_de" },
            new[] { "Índice de Desenvolvimento Municipal", "nuIndiceDesenvMunicipal", "indice_desenv_municipal" },
            new[] { "Índice de Violência Municipal", "nuIndiceViolenciaMunicipal", "indice_violencia_municipal" }
        };

        /// <summary>
        /// Holds 4 fixed titles followed by the 11 numeric ones, 15 in column order. The header
        /// check and the position of each numeric cell both depend on this order.
        /// </summary>
        private static readonly string[] Titulos =
            new[] { "UF", "Cidade", "Região Metropolitana", "Cidade Alvo" }.Concat(ColunasNumericas.Select(c => c[0])).ToArray();

        /// <summary>
        /// Colunas de ordenação (ordenacao é o índice), na ordem dos títulos.
        /// </summary>
        private static readonly string[] Ordenacao =
            new[] { "NmUF", "nmCidade", "nmRegiao", "CidadeAlvo" }.Concat(ColunasNumericas.Select(c => c[1])).ToArray();

        /// <summary>
        /// Shared by InsertLinha and by the copy in EfetivarImportacao, so carga_mercado_linha and
        /// parametro_mercado must have these columns with the same names.
        /// </summary>
        private static readonly string ColunasParametro = "cidade_id, regiao, " + string.Join(", ", ColunasNumericas.Select(c => c[2]));

        /// <summary>
        /// The casts give null array parameters a type, so a null estados, cidades or termo
        /// switches its filter off. cidadeAlvo false keeps all cities.
        /// </summary>
        internal static readonly string SelectParametros =
            "select c.id as CidadeId, c.id, c.latitude, c.longitude, c.uf_id as NmUF, c.nome as nmCidade, p.regiao as nmRegiao, c.cidade_alvo as CidadeAlvo, " +
            string.Join(", ", ColunasNumericas.Select(c => "p." + c[2] + " as " + c[1])) +
            @" from parametro_mercado p
               join cidade c on c.id = p.cidade_id
              where (cast(@estados as text[]) is null or c.uf_id = any(cast(@estados as text[])))
                and (cast(@cidades as int[]) is null or c.id = any(cast(@cidades as int[])))
                and (not @cidadeAlvo or c.cidade_alvo)
                and (@termo is null or c.nome ilike '%' || @termo || '%')";

        private static readonly string InsertLinha =
            "insert into carga_mercado_linha (carga_id, cidade_alvo, " + ColunasParametro + ") values (@carga, @CidadeAlvo, @CidadeId, @nmRegiao, " +
            string.Join(", ", ColunasNumericas.Select(c => "@" + c[1])) + ")";

        public DadoAtualizacaoParametros ObterDadosUltimaAtualizacao()
        {
            // The inner join on usuario_efetivacao_id leaves out pending loads, whose value is
            // null, so this returns the latest effective load or null.
            return Conexao.QueryFirstOrDefault<DadoAtualizacaoParametros>(
                @"select c.data_efetivacao as DataAtualizacao, trim(u.nome || ' ' || coalesce(u.sobrenome, '')) as NomeUsuario
                    from carga_mercado c
                    join usuario u on u.id = c.usuario_efetivacao_id
                   order by c.data_efetivacao desc
                   limit 1");
        }

        /// <summary>
        /// Parâmetros paginados; estados são siglas e cidades ids, separados por vírgula; cidadeAlvo
        /// deixa só as cidades alvo; ordenacao segue a ordem das colunas da planilha.
        /// </summary>
        public IEnumerable<ParametroMercadoDTO> ListarParametros(int ordenacao, int tipo, int pagina, string estados, string cidades, bool cidadeAlvo, string termoBusca, int? tamanhoPagina)
        {
            var parametros = Filtros(estados, cidades, cidadeAlvo, termoBusca);
            // The caller's column is looked up by index in Ordenacao. nmCidade is appended as a
            // second key so rows with equal values keep a fixed order across pages.
            var sql = SelectParametros + Ordenar(ordenacao, tipo, Ordenacao) + ", nmCidade" + Paginar(parametros, pagina, tamanhoPagina);

            return Conexao.Query<ParametroMercadoDTO>(sql, parametros);
        }

        /// <summary>
        /// Todos os parâmetros dos filtros (para a exportação), por UF e cidade.
        /// </summary>
        public IEnumerable<ParametroMercadoDTO> ListarParametros(string estados, string cidades, bool cidadeAlvo, string termoBusca)
        {
            return Conexao.Query<ParametroMercadoDTO>(SelectParametros + " order by NmUF, nmCidade", Filtros(estados, cidades, cidadeAlvo, termoBusca));
        }

        internal static DynamicParameters Filtros(string estados, string cidades, bool cidadeAlvo, string termoBusca)
        {
            var parametros = new DynamicParameters();
            parametros.Add("estados", string.IsNullOrEmpty(estados) ? null : estados.Split(','));
            parametros.Add("cidades", string.IsNullOrEmpty(cidades) ? null : cidades.Split(',').Select(int.Parse).ToArray());
            parametros.Add("cidadeAlvo", cidadeAlvo);
            parametros.Add("termo", termoBusca, DbType.String);
            return parametros;
        }

        /// <summary>
        /// Lê e valida a planilha e guarda a carga (as linhas das cidades cadastradas e os erros) até
        /// ser efetivada ou cancelada. Cidades não cadastradas só são contadas; uma cidade repetida
        /// vale pela última linha.
        /// </summary>
        public SumarioValidacaoPlanilhaDTO SalvarPlanilha(int idUsuario, CargaInteligenciaMercado carga)
        {
            // Keyed by city id, so a city that appears again replaces its earlier row.
            var linhas = new Dictionary<int, ParametroMercadoDTO>();
            var erros = new List<ErrosPlanilhaDTO>();
            var naoCadastradas = 0;

            using (var pasta = new XLWorkbook(new MemoryStream(carga.ConteudoArquivo)))
            {
                var planilha = pasta.Worksheet(1);

                // Compares the first 15 cells of row 1, trimmed and case-insensitively, with
                // Titulos. Any mismatch rejects the whole file with the full list of expected
                // titles. Columns after the 15th are not checked.
                Validar(new[]
                {
                    Titulos.Where((titulo, i) => !string.Equals(planilha.Cell(1, i + 1).GetString().Trim(), titulo, StringComparison.OrdinalIgnoreCase)).Any()
                        ? string.Format(MensagemColunas, string.Join(", ", Titulos)) : null
                });

                // RowsUsed skips blank rows, and RowNumber stays the sheet's own, so error
                // messages point to the real row.
                foreach (var linha in planilha.RowsUsed().Where(l => l.RowNumber() > 1))
                {
                    var parametro = LerLinha(linha, erros);

                    // A row with errors is skipped, but its errors stay in the list.
                    if (parametro == null)
                        continue;

                    // The city is matched by UF and case-insensitive name; accents must match
                    // exactly. With duplicates, the lowest id wins.
                    var cidadeId = Conexao.QueryFirstOrDefault<int?>(
                        "select id from cidade where uf_id = @NmUF and lower(nome) = lower(@nmCidade) order by id limit 1", parametro);

                    // An unknown city is only counted and records no error.
                    if (cidadeId == null)
                    {
                        naoCadastradas++;
                        continue;
                    }

                    parametro.CidadeId = cidadeId.Value;
                    linhas[cidadeId.Value] = parametro;
                }
            }

            // The Guid identifies the load. It is returned as referenciaArquivo and comes back
            // later as IdStream.
            var id = Guid.NewGuid();

            // Errors are stored one per line as "Linha n: mensagem", or null when there are none.
            Conexao.Execute("insert into carga_mercado (id, nome_arquivo, hash, usuario_id, erros) values (@id, @NomeArquivo, @Hash, @idUsuario, @erros)",
                            new
                            {
                                id, carga.NomeArquivo, carga.Hash, idUsuario,
                                erros = erros.Count == 0 ? null : string.Join("\n", erros.Select(e => string.Format(MensagemLinha, e.Linha, e.Mensagem)))
                            });

            foreach (var linha in linhas.Values)
            {
                var parametros = new DynamicParameters(linha);
                parametros.Add("carga", id);
                Conexao.Execute(InsertLinha, parametros);
            }

            // Cities that already have parameters count as updated and the rest as included. For
            // example, 10 cities with 7 existing give 7 updated and 3 included.
            var atualizadas = Conexao.ExecuteScalar<int>("select count(*) from parametro_mercado where cidade_id = any(@ids)", new { ids = linhas.Keys.ToArray() });

            return new SumarioValidacaoPlanilhaDTO
            {
                referenciaArquivo = id.ToString(),
                NumeroCidadesIncluidas = linhas.Count - atualizadas,
                NumeroCidadesAtualizadas = atualizadas,
                NumeroCidadesNaoCadastradas = naoCadastradas,
                erros = erros
            };
        }

        /// <summary>
        /// Os valores de uma linha; com erros, acrescenta-os à lista e dá null.
        /// </summary>
        private static ParametroMercadoDTO LerLinha(IXLRow linha, List<ErrosPlanilhaDTO> erros)
        {
            // "Sim" is true. A blank or "Não" is false with no error, and any other text is an
            // error.
            var alvo = linha.Cell(4).GetString().Trim();
            var parametro = new ParametroMercadoDTO
            {
                NmUF = linha.Cell(1).GetString().Trim().ToUpperInvariant(),
                nmCidade = linha.Cell(2).GetString().Trim(),
                nmRegiao = linha.Cell(3).GetString().Trim(),
                CidadeAlvo = alvo.Equals("Sim", StringComparison.OrdinalIgnoreCase)
            };
            // Null entries mean no error and are dropped when the errors are built.
            var mensagens = new List<string>
            {
                Obrigatorio(parametro.NmUF, "UF"),
                Obrigatorio(parametro.nmCidade, "Cidade"),
                parametro.CidadeAlvo || alvo == "" || alvo.Equals("Não", StringComparison.OrdinalIgnoreCase) ? null : MensagemCidadeAlvo
            };

            for (var i = 0; i < ColunasNumericas.Length; i++)
            {
                // Numeric cells start after the 4 text columns, at column 5 + i. For example, i =
                // 0 reads column 5 (População) and i = 10 reads column 15.
                var celula = linha.Cell(Titulos.Length - ColunasNumericas.Length + i + 1);
                decimal valor;

                // An empty cell leaves the property at its default without an error.
                if (celula.IsEmpty())
                    continue;

                // A number cell is converted from double. A text cell is parsed with pt-BR rules,
                // so "12,5" gives 12.5. On failure, the column's title is reported and the loop
                // goes on, so one row reports all of its errors.
                if (celula.DataType == XLDataType.Number)
                    valor = (decimal)celula.GetDouble();
                else if (!decimal.TryParse(celula.GetString().Trim(), NumberStyles.Number, Cultura, out valor))
                {
                    mensagens.Add(string.Format(MensagemNumero, ColunasNumericas[i][0]));
                    continue;
                }

                // The second entry of ColunasNumericas must name a property of
                // ParametroMercadoDTO.
                typeof(ParametroMercadoDTO).GetProperty(ColunasNumericas[i][1]).SetValue(parametro, valor);
            }

            var errosLinha = mensagens.Where(m => m != null).Select(m => new ErrosPlanilhaDTO { Linha = linha.RowNumber(), Mensagem = m }).ToList();
            erros.AddRange(errosLinha);

            // Any error drops the whole row.
            return errosLinha.Count == 0 ? parametro : null;
        }

        /// <summary>
        /// Grava os parâmetros da carga validada (e a cidade alvo) e a marca como a última
        /// atualização; a carga com erros é recusada com as mensagens deles.
        /// </summary>
        public bool EfetivarImportacao(CargaInteligenciaMercado carga)
        {
            // IdStream is the Guid created in SalvarPlanilha.
            var parametros = new { id = carga.IdStream, usuario = carga.idSessaoUsuario };
            // Only pending loads match. coalesce turns "no errors" into an empty string, so null
            // means the load is missing or already effective.
            var erros = Conexao.QuerySingleOrDefault<string>(
                "select coalesce(erros, '') from carga_mercado where id = @id and data_efetivacao is null", parametros);

            Validar(new[] { erros == null ? string.Format(Comum.NaoEncontrado, "Arquivo") : null });

            var mensagens = erros.Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries);
            // When there are errors, the general message goes first and is followed by each row's
            // message.
            Validar(mensagens.Length == 0 ? mensagens : new[] { MensagemPlanilhaComErros }.Concat(mensagens));

            using (var transacao = Conexao.BeginTransaction())
            {
                // The four statements run in one transaction. Delete and insert replace only the
                // load's cities and leave the others untouched. The last update stamps the user
                // and now(), which ObterDadosUltimaAtualizacao reads.
                Conexao.Execute(
                    "delete from parametro_mercado where cidade_id in (select cidade_id from carga_mercado_linha where carga_id = @id);" +
                    "insert into parametro_mercado (" + ColunasParametro + ") select " + ColunasParametro + " from carga_mercado_linha where carga_id = @id;" +
                    "update cidade c set cidade_alvo = l.cidade_alvo from carga_mercado_linha l where l.carga_id = @id and l.cidade_id = c.id;" +
                    "update carga_mercado set usuario_efetivacao_id = @usuario, data_efetivacao = now() where id = @id;",
                    parametros, transacao);
                transacao.Commit();
            }

            // Reached only after validation and the commit.
            return true;
        }

        /// <summary>
        /// Descarta a carga ainda não efetivada.
        /// </summary>
        public void CancelarUpload(CargaInteligenciaMercado carga)
        {
            // Effective loads are kept. For an effective or missing id this deletes nothing.
            Conexao.Execute("delete from carga_mercado where id = @IdStream and data_efetivacao is null", new { carga.IdStream });
        }

        /// <summary>
        /// Dados de mercado da cidade do projeto (J20).
        /// </summary>
        /// <summary>
        /// Os parâmetros de mercado da cidade do projeto (J20); null quando o projeto não tem
        /// cidade ou a cidade não tem parâmetros.
        /// </summary>
        public DadosCidadeDto ObterDadosCidadePorProjeto(long projetoId)
        {
            // Null when the project has no row or no city.
            var cidadeId = Conexao.ExecuteScalar<int?>("select cidade_id from projeto where id = @projetoId", new { projetoId });

            // SelectParametros is reused, filtered to this one city and to no other filter.
            return cidadeId.HasValue
                ? Conexao.QuerySingleOrDefault<DadosCidadeDto>(SelectParametros, Filtros(null, cidadeId.ToString(), false, null))
                : null;
        }
    }
}
