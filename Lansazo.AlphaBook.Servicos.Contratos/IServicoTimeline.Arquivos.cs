using System.Collections.Generic;
using System.ServiceModel;
using Lansazo.AlphaBook.Dominio;
using Lansazo.AlphaBook.Dominio.DTO;

namespace Lansazo.AlphaBook.Servicos.Contratos
{
    /// <summary>
    /// Postagens dos arquivos: a de uma versão nova, o cancelamento da que não recebeu os anexos,
    /// o aviso de exclusão e as fotos (J36-J39).
    /// </summary>
    public partial interface IServicoTimeline
    {
        [OperationContract]
        long PostarVersao(Postagem postagem, IEnumerable<ProjetoDto> projetos);

        [OperationContract]
        void CancelarPostagem(long postagemId);

        [OperationContract]
        void AtualizarConteudoPostagem(long postagemId, string conteudo);

        [OperationContract]
        List<FotoPostDto> ListarFotosPost(long postagemId);
    }
}
