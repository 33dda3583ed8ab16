using System;
using System.Collections.Generic;
using System.Linq;
using Dapper;
using Lansazo.AlphaBook.Dominio.DTO;
using Lansazo.AlphaBook.Dominio.DTO.Localizacao;
using Lansazo.AlphaBook.Dominio.DTO.Projeto;
using Lansazo.AlphaBook.Dominio.Localizacao;

namespace Lansazo.AlphaBook.Servicos
{
    /// <summary>
    /// As consultas do mapa (J46): contatos, postagens, cidades e projetos numa área ou numa
    /// posição. A área é o retângulo entre os cantos nordeste e sudoeste.
    /// </summary>
    public partial class ServicoLocalizacao
    {
        private const string NaArea =
            @" {0}.latitude between @latSudoeste and @latNordeste and {0}.longitude between @lngSudoeste and @lngNordeste ";

        /// <summary>
        /// Filtro dos contatos: os ids de categoria (@categorias) e os contatos do projeto (@projetoId).
        /// </summary>
        private const string FiltroContatos =
            @" and (cast(@categorias as int[]) is null or c.categoria_id = any(cast(@categorias as int[])))
               and (@projetoId::bigint is null or exists (select 1 from projeto_contato x where x.contato_id = c.id and x.projeto_id = @projetoId)) ";

        /// <summary>
        /// A postagem como marcador: a posição, o título (ou o começo do texto), o projeto principal e
        /// se o usuário @usuarioId (administrador: @administrador) pode mudá-la de lugar.
        /// </summary>
        private const string SelectPosicaoPostagem =
            @"select p.latitude::text || '|' || p.longitude::text as Id, coalesce(p.titulo, left(p.conteudo, 100)) as Nome,
                     p.latitude, p.longitude, p.id as PostagemId, coalesce(pp.projeto_id, 0) as ProjetoId,
                     (@administrador or p.usuario_id = @usuarioId) as PodeMover
                from postagem p
                left join postagem_projeto pp on pp.postagem_id = p.id and pp.principal
               where p.latitude is not null and p.longitude is not null ";

        private static int[] Categorias(string categorias)
        {
            return string.IsNullOrEmpty(categorias) ? null : categorias.Split(',').Select(int.Parse).ToArray();
        }

        /// <summary>
        /// As cidades dos estados (siglas separadas por vírgula; vazio: todos), só as cidades alvo ou
        /// todas, pelo nome.
        /// </summary>
        public IEnumerable<Cidade> ListarCidades(string ufIds, bool cidadeAlvo)
        {
            return Consultar(@"where (cast(@estados as text[]) is null or c.uf_id = any(cast(@estados as text[])))
                                 and (not @cidadeAlvo or c.cidade_alvo) order by c.nome",
                             new { estados = string.IsNullOrEmpty(ufIds) ? null : ufIds.Split(','), cidadeAlvo });
        }

        /// <summary>
        /// Os contatos com posição na área, das categorias dadas (ids separados por vírgula) e, com o
        /// projeto, só os dele.
        /// </summary>
        public IEnumerable<PosicaoMapaDto> ListarContatos(int usuarioId, string categorias, decimal latNordeste, decimal lngNordeste, decimal latSudoeste, decimal lngSudoeste, long? projetoId)
        {
            return Conexao.Query<PosicaoMapaDto>(
                @"select c.latitude::text || '|' || c.longitude::text as Id, c.nome, c.latitude, c.longitude from contato c where" +
                string.Format(NaArea, "c") + FiltroContatos + "order by c.nome",
                new { categorias = Categorias(categorias), latNordeste, lngNordeste, latSudoeste, lngSudoeste, projetoId }).ToList();
        }

        /// <summary>
        /// Os contatos que estão na posição (a janela do marcador), com os mesmos filtros da área.
        /// </summary>
        public IEnumerable<ContatoDto> ListarContatosPosicao(string categorias, decimal latitude, decimal longitude, long? projetoId)
        {
            return Conexao.Query<ContatoDto>(
                @"select c.id, c.nome, c.nome as NomeContato, c.email, cc.nome as Categoria, ci.nome as Cidade, c.latitude, c.longitude
                    from contato c
                    left join categoria_contato cc on cc.id = c.categoria_id
                    left join cidade ci on ci.id = c.cidade_id
                   where c.latitude = @latitude and c.longitude = @longitude" + FiltroContatos + "order by c.nome",
                new { categorias = Categorias(categorias), latitude, longitude, projetoId }).ToList();
        }

        public PosicaoMapaDto ObterPostagem(long postagemId)
        {
            return Conexao.QuerySingleOrDefault<PosicaoMapaDto>(SelectPosicaoPostagem + "and p.id = @postagemId",
                                                                new { postagemId, usuarioId = 0, administrador = false });
        }

        /// <summary>
        /// As postagens com posição na área, publicadas no período, que o usuário vê; com o projeto
        /// (fora da home), só as dele.
        /// </summary>
        public IEnumerable<PosicaoMapaDto> ListarPostagens(DateTime inicio, DateTime fim, decimal latNordeste, decimal lngNordeste, decimal latSudoeste, decimal lngSudoeste,
                                                           int usuarioId, long departamentoId, bool administrador, long? projetoId, bool homeInicial)
        {
            return Conexao.Query<PosicaoMapaDto>(
                SelectPosicaoPostagem + "and" + string.Format(NaArea, "p") + "and " + ServicoTimeline.PostagemVisivel +
                @" and p.data_publicacao between @inicio and @fim
                   and (@homeInicial or @projetoId::bigint is null or exists (select 1 from postagem_projeto x where x.postagem_id = p.id and x.projeto_id = @projetoId))
                 order by p.id",
                new { inicio, fim, latNordeste, lngNordeste, latSudoeste, lngSudoeste, usuarioId, departamentoId, administrador, projetoId, homeInicial }).ToList();
        }

        /// <summary>
        /// As postagens que o usuário vê na posição (a janela do marcador), no período dado (sem
        /// data: sem limite), da mais nova para a mais antiga.
        /// </summary>
        public IEnumerable<PostagemDto> ListarPostagensPosicao(DateTime? inicio, DateTime? fim, decimal latitude, decimal longitude, int usuarioId, long departamentoId)
        {
            using (var timeline = new ServicoTimeline())
            {
                return timeline.Consultar(
                    "where p.latitude = @latitude and p.longitude = @longitude and " + ServicoTimeline.PostagemVisivel +
                    @" and (@inicio::timestamp is null or p.data_publicacao >= @inicio)
                       and (@fim::timestamp is null or p.data_publicacao <= @fim)
                     order by p.id desc",
                    new { inicio, fim, latitude, longitude, usuarioId, departamentoId }).ToList();
            }
        }

        /// <summary>
        /// As cidades com parâmetros de mercado na área.
        /// </summary>
        public IEnumerable<CidadeDto> ListarCidadesInteligencia(decimal latNordeste, decimal lngNordeste, decimal latSudoeste, decimal lngSudoeste)
        {
            var parametros = ServicoInteligenciaMercado.Filtros(null, null, false, null);
            parametros.AddDynamicParams(new { latNordeste, lngNordeste, latSudoeste, lngSudoeste });

            return Conexao.Query<CidadeDto>(ServicoInteligenciaMercado.SelectParametros + " and" + string.Format(NaArea, "c") + "order by c.nome", parametros).ToList();
        }

        /// <summary>
        /// A cidade com os seus parâmetros de mercado; null quando ela não os tem.
        /// </summary>
        public CidadeDto ObterInteligenciaMercado(long cidadeId)
        {
            return Conexao.QuerySingleOrDefault<CidadeDto>(ServicoInteligenciaMercado.SelectParametros,
                                                           ServicoInteligenciaMercado.Filtros(null, cidadeId.ToString(), false, null));
        }

        /// <summary>
        /// Os vértices dos polígonos dos projetos, com o status e a cor dele: dos status dados (ids
        /// separados por vírgula; null: todos), fora o projeto dado (o da página, que o mapa desenha
        /// à parte para edição).
        /// </summary>
        public IEnumerable<CoordenadaProjetoDto> ListarProjetos(string status, long? projetoId)
        {
            return Conexao.Query<CoordenadaProjetoDto>(
                @"select pc.projeto_id as ProjetoId, p.status_projeto_id as StatusId, s.cor, pc.latitude, pc.longitude, pc.ordem
                    from projeto_coordenada pc
                    join projeto p on p.id = pc.projeto_id
                    left join status_projeto s on s.id = p.status_projeto_id
                   where (cast(@status as bigint[]) is null or p.status_projeto_id = any(cast(@status as bigint[])))
                     and (@projetoId::bigint is null or p.id <> @projetoId)
                   order by pc.projeto_id, pc.ordem",
                new { status = status == null ? null : status.Split(',').Select(long.Parse).ToArray(), projetoId }).ToList();
        }
    }
}
