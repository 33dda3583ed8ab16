using System.Collections.Generic;
using System.ServiceModel;
using Lansazo.AlphaBook.Dominio;
using Lansazo.AlphaBook.Dominio.DTO;
using Lansazo.AlphaBook.Dominio.DTO.Projeto;

namespace Lansazo.AlphaBook.Servicos.Contratos
{
    [ServiceContract]
    public interface IServicoTimeline
    {
        [OperationContract]
        IEnumerable<Privacidade> ListarPrivacidade();

        [OperationContract]
        IEnumerable<PostagemDto> ListarPostsTimelineHome(int usuarioId, long departamentoId, long? id, string termo, long? projetoId, int? Top = null);

        [OperationContract]
        IEnumerable<PostagemDto> ListarPostsTimelineProjeto(long projetoId, long? id, int usuarioId, long departamentoId, string termo, int? Top = null);

        [OperationContract]
        IEnumerable<string> ListarUsuariosEspecificos(long postagemId);

        [OperationContract]
        bool PodeAlterar(long postagemId, int usuarioId, bool administrador);
    }
}
