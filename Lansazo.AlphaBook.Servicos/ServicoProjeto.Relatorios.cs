using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using Dapper;
using Lansazo.AlphaBook.Dominio;
using Lansazo.AlphaBook.Dominio.DTO;
using Lansazo.AlphaBook.Dominio.DTO.Relatorio.AndamentoProjetos;

namespace Lansazo.AlphaBook.Servicos
{
    /// <summary>
    /// Relatórios (J47-J50): os projetos de cada pessoa da estrutura, o pipeline (os projetos da
    /// Aquisição de Terrenos), o landbank (os da Incorporação) e o andamento dos projetos do
    /// departamento pela linha do tempo, em listas paginadas e em planilhas (xlsx).
    /// </summary>
    public partial class ServicoProjeto
    {
        /// <summary>
        /// Os departamentos do pipeline e do landbank, os das páginas (RelatorioModel(1) e (2)).
        /// </summary>
        private const long DepartamentoPipeline = 1;
        private const long DepartamentoLandbank = 2;

        /// <summary>
        /// O projeto com as somas dos dados financeiros, a etapa atual (a primeira da linha do
        /// tempo do departamento com status 2 a 4: nem fora da linha, nem concluída) e a maturação
        /// (o ano da última data da linha do tempo: conclusão, senão previsão, senão baseline).
        /// </summary>
        private const string SelectProjetoRelatorio =
            @"select p.id, p.codigo, p.nome, c.nome as Cidade, c.uf_id as UfId, s.nome as NomeStatus, pr.nome as NomeProduto,
                     trim(r.nome || ' ' || coalesce(r.sobrenome, '')) as NomeResponsavel, p.data_cadastro as DataCadastro,
                     p.area_total as AreaTotal, f.unidades as QuantidadeUnidades, f.valor as ValorVenda, ea.nome as NomeEtapaAtual, m.ano as Maturacao
                from projeto p
                left join status_projeto s on s.id = p.status_projeto_id
                left join produto pr on pr.id = p.produto_id
                left join usuario r on r.id = p.usuario_responsavel_id
                left join cidade c on c.id = p.cidade_id
                left join lateral (select sum(u.quantidade_unidades)::int as unidades, sum(u.valor_venda) as valor
                                     from dados_financeiros d join dados_financeiros_uso u on u.dados_financeiros_id = d.id
                                    where d.projeto_id = p.id) f on true
                left join lateral (select e.id, e.nome from linha_tempo_etapa l join etapa e on e.id = l.etapa_id
                                    where l.projeto_id = p.id and e.departamento_id = p.departamento_id and l.status_etapa_id in (2, 3, 4)
                                    order by e.id limit 1) ea on true
                left join lateral (select extract(year from max(coalesce(l.data_conclusao, l.data_previsao, l.data_baseline)))::int as ano
                                     from linha_tempo_etapa l join etapa e on e.id = l.etapa_id
                                    where l.projeto_id = p.id and e.departamento_id = p.departamento_id and l.status_etapa_id <> 1) m on true
               where p.departamento_id = @departamentoId
                 and (cast(@estados as text[]) is null or c.uf_id = any(cast(@estados as text[])))
                 and (@cidade is null or c.nome ilike '%' || @cidade || '%')
                 and (cast(@status as bigint[]) is null or p.status_projeto_id = any(cast(@status as bigint[])))
                 and (cast(@usuarios as int[]) is null or p.usuario_responsavel_id = any(cast(@usuarios as int[])))
                 and (@produtoId::int is null or p.produto_id = @produtoId)
                 and (@etapaId::bigint is null or ea.id = @etapaId)
                 and (@maturacao::int is null or m.ano = @maturacao) ";

        /// <summary>
        /// Os projetos do departamento pelos filtros (estados, status e usuários responsáveis
        /// separados por vírgula; nulos ou vazios não filtram; maturação: um ano), na ordem
        /// escolhida (0 nome, 1 código, 2 cidade, 3 status, 4 responsável, 5 cadastro, 6 área,
        /// 7 unidades, 8 valor de venda, 9 produto, 10 etapa atual, 11 maturação); sem página, todos.
        /// </summary>
        private List<ProjetoRelatorioDto> ConsultarProjetosRelatorio(long departamentoId, string estados, string cidade, string idStatus, string usuarios,
                                                                     int? produtoId, long? etapaId, string maturacao, int ordenacao, int tipo,
                                                                     int? pagina, int? tamanhoPagina, string condicao = "")
        {
            int ano;
            var parametros = new DynamicParameters(new { departamentoId, produtoId, etapaId, maturacao = int.TryParse(maturacao, out ano) ? ano : (int?)null });
            parametros.Add("estados", Lista(estados, e => e));
            parametros.Add("status", Lista(idStatus, long.Parse));
            parametros.Add("usuarios", Lista(usuarios, int.Parse));
            parametros.Add("cidade", string.IsNullOrWhiteSpace(cidade) ? null : cidade.Trim(), DbType.String);

            var sql = SelectProjetoRelatorio + condicao
                      + Ordenar(ordenacao, tipo, "p.nome", "p.codigo", "c.nome", "s.nome", "r.nome", "p.data_cadastro", "p.area_total",
                                "f.unidades", "f.valor", "pr.nome", "ea.id", "m.ano") + ", p.id"
                      + (pagina.HasValue ? Paginar(parametros, pagina.Value, tamanhoPagina) : "");

            return Conexao.Query<ProjetoRelatorioDto>(sql, parametros).ToList();
        }

        /// <summary>
        /// Status do departamento para o filtro da estrutura (com o indicador de status final).
        /// </summary>
        public IEnumerable<StatusProjetoDto> ListarStatusProjetoPorDepartamento(long departamentoId)
        {
            return ListarStatusProjeto(null, departamentoId);
        }

        public IEnumerable<StatusProjetoDto> ListarStatusProjetoRelatorio(long departamentoId)
        {
            return ListarStatusProjeto(null, departamentoId);
        }

        /// <summary>
        /// Os projetos de que o usuário é responsável e, fora do último nível da estrutura, também
        /// os dos usuários abaixo dele; status: ids separados por vírgula (vazio não filtra).
        /// </summary>
        public IEnumerable<ProjetoDto> ListarProjetosPorResponsavel(int usuarioId, string status, bool ultimoNivel)
        {
            var parametros = new DynamicParameters(new { usuarioId, ultimoNivel });
            parametros.Add("status", Lista(status, long.Parse));

            return Conexao.Query<ProjetoDto>(
                @"with recursive equipe as (
                      select @usuarioId as id
                      union
                      select u.id from usuario u join equipe e on u.coordenador_id = e.id where not @ultimoNivel)" +
                SelectProjeto +
                @"where p.usuario_responsavel_id in (select id from equipe)
                    and (cast(@status as bigint[]) is null or p.status_projeto_id = any(cast(@status as bigint[])))
                  order by p.nome, p.id", parametros).ToList();
        }

        /// <summary>
        /// Página do pipeline; para o departamento 2 sem o valor de venda, como nos dados financeiros.
        /// </summary>
        public IEnumerable<ProjetoRelatorioDto> ListarDadosPipeline(long departamentoId, int ordenacao, int tipo, int pagina, string estados, string cidade,
                                                                    string idStatus, string usuarios, int? tamanhoPagina)
        {
            return OcultarValorVenda(departamentoId, ConsultarProjetosRelatorio(DepartamentoPipeline, estados, cidade, idStatus, usuarios, null, null, null,
                                                                                 ordenacao, tipo, pagina, tamanhoPagina));
        }

        public IEnumerable<ProjetoRelatorioDto> ListarProjetosLandbank(long departamentoId, int ordenacao, int tipo, int pagina, string estados, string cidade,
                                                                       string idStatus, string usuarios, string maturacao, int? tamanhoPagina, int? produtoId,
                                                                       long? etapaId)
        {
            return OcultarValorVenda(departamentoId, ConsultarProjetosRelatorio(DepartamentoLandbank, estados, cidade, idStatus, usuarios, produtoId, etapaId,
                                                                                 maturacao, ordenacao, tipo, pagina, tamanhoPagina));
        }

        private static IEnumerable<ProjetoRelatorioDto> OcultarValorVenda(long departamentoId, List<ProjetoRelatorioDto> projetos)
        {
            if (departamentoId == 2)
                projetos.ForEach(p => p.ValorVenda = null);

            return projetos;
        }

        /// <summary>
        /// Planilha do pipeline com todos os projetos dos filtros; o valor de venda (última coluna)
        /// fica de fora para o departamento 2, salvo o administrador, como na página.
        /// </summary>
        public Stream RelatorioPipelineExportar(long departamentoId, bool administrador, string estados, string cidade, string idStatus, string usuarios)
        {
            var projetos = ConsultarProjetosRelatorio(DepartamentoPipeline, estados, cidade, idStatus, usuarios, null, null, null, 0, 0, null, null);
            var linhas = new List<object[]> { new object[] { "Código", "Projeto", "Cidade", "UF", "Status", "Responsável", "Cadastro", "Área total", "Unidades", "VGV" } };
            linhas.AddRange(projetos.Select(p => new object[]
            {
                p.Codigo, p.Nome, p.Cidade, p.UfId, p.NomeStatus, p.NomeResponsavel, p.DataCadastro.Date, p.AreaTotal, p.QuantidadeUnidades, p.ValorVenda
            }));

            return PlanilhaRelatorio("Pipeline", linhas, departamentoId == 2 && !administrador);
        }

        public Stream RelatorioLandbankExportar(long departamentoId, bool administrador, string estados, string cidade, string idStatus, string usuarios,
                                                string maturacao, int? produtoId, long? etapaId)
        {
            var projetos = ConsultarProjetosRelatorio(DepartamentoLandbank, estados, cidade, idStatus, usuarios, produtoId, etapaId, maturacao, 0, 0, null, null);
            var linhas = new List<object[]>
            {
                new object[] { "Código", "Projeto", "Cidade", "UF", "Status", "Produto", "Responsável", "Etapa atual", "Maturação", "Área total", "Unidades", "VGV" }
            };
            linhas.AddRange(projetos.Select(p => new object[]
            {
                p.Codigo, p.Nome, p.Cidade, p.UfId, p.NomeStatus, p.NomeProduto, p.NomeResponsavel, p.NomeEtapaAtual, p.Maturacao, p.AreaTotal,
                p.QuantidadeUnidades, p.ValorVenda
            }));

            return PlanilhaRelatorio("Landbank", linhas, departamentoId == 2 && !administrador);
        }

        /// <summary>
        /// A planilha com os títulos (primeira linha) em negrito; ocultarUltima tira a última coluna.
        /// </summary>
        private static Stream PlanilhaRelatorio(string aba, List<object[]> linhas, bool ocultarUltima)
        {
            if (ocultarUltima)
                linhas = linhas.Select(l => l.Take(l.Length - 1).ToArray()).ToList();

            return CriarPlanilha(aba, linhas, planilha => planilha.Row(1).Style.Font.Bold = true);
        }

        public IEnumerable<Etapa> ListarEtapasRelatorioAndamentoProjetos(long departamentoId)
        {
            return ListarEtapas(departamentoId);
        }

        /// <summary>
        /// Os projetos do departamento que têm linha do tempo (alguma baseline), pelos filtros, com
        /// as etapas do departamento; sem página (a planilha), todos.
        /// </summary>
        private List<ItemRelatorioAndamentoProjetos> ConsultarAndamentoProjetos(FiltroRelatorioAndamentoProjetos filtro, int? pagina)
        {
            var projetos = ConsultarProjetosRelatorio(filtro.DepartamentoId, Juntar(filtro.Estados), filtro.Cidade, Juntar(filtro.IdStatus), Juntar(filtro.Usuarios),
                                                      filtro.ProdutoId, filtro.EtapaId, null, filtro.Ordenacao, filtro.Tipo, pagina, filtro.TamanhoPagina,
                                                      @"and exists (select 1 from linha_tempo_etapa b join etapa be on be.id = b.etapa_id
                                                                     where b.projeto_id = p.id and be.departamento_id = p.departamento_id and b.data_baseline is not null)");

            return projetos.Select(p => new ItemRelatorioAndamentoProjetos { Projeto = p, Etapas = ListarEtapasLinhaTempo(p.Id, filtro.DepartamentoId) }).ToList();
        }

        private static string Juntar(string[] valores)
        {
            return valores == null ? null : string.Join(",", valores);
        }

        public IEnumerable<ItemRelatorioAndamentoProjetos> ListarRelatorioAndamentoProjetos(FiltroRelatorioAndamentoProjetos filtro)
        {
            return ConsultarAndamentoProjetos(filtro, System.Math.Max(filtro.Pagina, 1));
        }

        /// <summary>
        /// Planilha do andamento: o projeto e, por etapa (só a do filtro, quando há), o status e as
        /// datas de baseline, previsão e conclusão.
        /// </summary>
        public Stream ExportarRelatorioAndamentoProjetos(FiltroRelatorioAndamentoProjetos filtro)
        {
            var etapas = ListarEtapas(filtro.DepartamentoId).Where(e => filtro.EtapaId == null || e.Id == filtro.EtapaId).ToList();
            var titulos = new List<object> { "Código", "Projeto", "Cidade", "UF", "Status", "Responsável" };
            titulos.AddRange(etapas.SelectMany(e => new[] { e.Nome, e.Nome + " - Baseline", e.Nome + " - Previsão", e.Nome + " - Conclusão" }));

            var linhas = new List<object[]> { titulos.ToArray() };
            foreach (var item in ConsultarAndamentoProjetos(filtro, null))
            {
                var p = item.Projeto;
                var linha = new List<object> { p.Codigo, p.Nome, p.Cidade, p.UfId, p.NomeStatus, p.NomeResponsavel };
                linha.AddRange(etapas.Select(e => item.Etapas.Single(l => l.Etapa.Id == e.Id))
                                     .SelectMany(l => new object[] { l.StatusEtapa.Nome, l.DataBaseline, l.DataPrevisao, l.DataConclusao }));
                linhas.Add(linha.ToArray());
            }

            return PlanilhaRelatorio("Andamento", linhas, false);
        }
    }
}
