/*
 * Declares the WCF contract for posts: privacy options, the home and project timelines, reading,
 * posting and updating posts, associating projects, likes, deletion and the posts of a protocol.
 * This declaration carries the [ServiceContract] for all of IServicoTimeline, so the operations in
 * IServicoTimeline.Arquivos.cs belong to the same service. Postar and the update operations take a
 * Postagem entity, while reads return PostagemDto.
 */
using System.Collections.Generic;
using System.ServiceModel;
using Lansazo.AlphaBook.Dominio;
using Lansazo.AlphaBook.Dominio.DTO;
using Lansazo.AlphaBook.Dominio.DTO.Projeto;

namespace Lansazo.AlphaBook.Servicos.Contratos
{
    [ServiceContract]
    public partial interface IServicoTimeline
    {
        [OperationContract]
        IEnumerable<Privacidade> ListarPrivacidade();

        /// <summary>
        /// Top defaults to null only for callers compiled against this interface, and the argument
        /// order differs from ListarPostsTimelineProjeto below, where projetoId comes first.
        /// </summary>
        [OperationContract]
        IEnumerable<PostagemDto> ListarPostsTimelineHome(int usuarioId, long departamentoId, long? id, string termo, long? projetoId, int? Top = null);

        [OperationContract]
        IEnumerable<PostagemDto> ListarPostsTimelineProjeto(long projetoId, long? id, int usuarioId, long departamentoId, string termo, int? Top = null);

        [OperationContract]
        IEnumerable<string> ListarUsuariosEspecificos(long postagemId);

        /// <summary>
        /// The administrador flag is passed in by the caller alongside usuarioId.
        /// </summary>
        [OperationContract]
        bool PodeAlterar(long postagemId, int usuarioId, bool administrador);

        [OperationContract]
        long Postar(Postagem postagem);

        [OperationContract]
        PostagemDto ObterPrimeiroPostProtocolo(long protocoloId, int usuarioId);

        [OperationContract]
        PostagemDto ObterPost(long postagemId, int? usuarioId = null);

        [OperationContract]
        IEnumerable<ProjetoDto> ListarProjetosAssociados(long postagemId, int usuarioId);

        [OperationContract]
        void AssociarProjetosPost(long postagemId, IEnumerable<long> projetos, int usuarioId);

        [OperationContract]
        void DesassociarProjetosPost(long postagemId, IEnumerable<long> projetos);

        [OperationContract]
        void AtualizarPostagem(Postagem postagem);

        [OperationContract]
        void AtualizarMarcoPostagem(Postagem postagem);

        [OperationContract]
        void AlterarEtapaPost(Postagem postagem);

        /// <summary>
        /// Liking and unliking both return a PostagemDto, so the caller can refresh the post from
        /// the reply.
        /// </summary>
        [OperationContract]
        PostagemDto CurtirPostagem(long postagemId, int usuarioId);

        [OperationContract]
        PostagemDto RemoverCurtir(long postagemId, int usuarioId);

        [OperationContract]
        void ExcluirPostagem(long postagemId, int usuarioId);

        [OperationContract]
        IEnumerable<UsuarioDto> ListarCurtidores(long postagemId);

        [OperationContract]
        IEnumerable<PostagemDto> ListarPostsProtocolo(long protocoloId, int usuarioId);
    }
}
