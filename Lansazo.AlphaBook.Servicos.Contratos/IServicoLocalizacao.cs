/*
 * The ServiceContract attribute here makes the parts of the partial IServicoLocalizacao one WCF
 * contract. This part covers states and cities (list, read, save, delete, check for linked items),
 * localities by key, and map queries: contacts, posts and market-intelligence cities inside a box
 * given by north-east and south-west corners, the contacts or posts at one latitude and longitude,
 * and project coordinates by status.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using Lansazo.AlphaBook.Dominio.DTO;
using Lansazo.AlphaBook.Dominio.DTO.Localizacao;
using Lansazo.AlphaBook.Dominio.DTO.Projeto;
using Lansazo.AlphaBook.Dominio.Localizacao;

namespace Lansazo.AlphaBook.Servicos.Contratos
{
    [ServiceContract]
    public partial interface IServicoLocalizacao
    {
        [OperationContract]
        IEnumerable<UF> ListarUf();

        /// <summary>
        /// Paged city listing; states come as one string and the first-letter filter is an optional
        /// char.
        /// </summary>
        [OperationContract]
        IEnumerable<Cidade> ListarCidades(int pagina, string estados, char? letra, string termo, int? tamanhoPagina, int? ordenacao, int? tipo);

        [OperationContract]
        Cidade ObterCidadePorId(int cidadeId);

        [OperationContract]
        void SalvarCidade(Cidade cidade);

        [OperationContract]
        void ExcluirCidade(Cidade cidade);

        [OperationContract]
        bool ExistemItensAssociadosCidade(Cidade cidade);

        [OperationContract]
        IEnumerable<LocalidadeDto> ListarLocalidades(string chave);

        /// <summary>
        /// Published as ListarCidadesPorEstados because WCF operation names must be unique; ufIds
        /// packs the state ids into a single string.
        /// </summary>
        [OperationContract(Name = "ListarCidadesPorEstados")]
        IEnumerable<Cidade> ListarCidades(string ufIds, bool cidadeAlvo);

        /// <summary>
        /// The four decimals bound a box: north-east latitude and longitude, then south-west;
        /// categories is one string and projetoId optionally narrows the result.
        /// </summary>
        [OperationContract]
        IEnumerable<PosicaoMapaDto> ListarContatos(int usuarioId, string categorias, decimal latNordeste, decimal lngNordeste, decimal latSudoeste, decimal lngSudoeste, long? projetoId);

        [OperationContract]
        IEnumerable<ContatoDto> ListarContatosPosicao(string categorias, decimal latitude, decimal longitude, long? projetoId);

        [OperationContract]
        PosicaoMapaDto ObterPostagem(long postagemId);

        /// <summary>
        /// Here inicio and fim are required, while ListarPostagensPosicao takes them as nullable.
        /// </summary>
        [OperationContract]
        IEnumerable<PosicaoMapaDto> ListarPostagens(DateTime inicio, DateTime fim, decimal latNordeste, decimal lngNordeste, decimal latSudoeste, decimal lngSudoeste,
                                                    int usuarioId, long departamentoId, bool administrador, long? projetoId, bool homeInicial);

        [OperationContract]
        IEnumerable<PostagemDto> ListarPostagensPosicao(DateTime? inicio, DateTime? fim, decimal latitude, decimal longitude, int usuarioId, long departamentoId);

        /// <summary>
        /// Same corner order as the other box queries, with no user or date scope.
        /// </summary>
        [OperationContract]
        IEnumerable<CidadeDto> ListarCidadesInteligencia(decimal latNordeste, decimal lngNordeste, decimal latSudoeste, decimal lngSudoeste);

        [OperationContract]
        CidadeDto ObterInteligenciaMercado(long cidadeId);

        [OperationContract]
        IEnumerable<CoordenadaProjetoDto> ListarProjetos(string status, long? projetoId);
    }
}
