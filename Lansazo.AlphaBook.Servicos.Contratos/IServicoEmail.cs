/*
 * The ServiceContract attribute here unites the parts of the partial IServicoEmail in one WCF
 * contract; this part pages, reads, updates and removes e-mail records, builds e-mail information
 * for a type, and saves a message from recipient, subject and body.
 */
using System.Collections.Generic;
using System.ServiceModel;
using Lansazo.AlphaBook.Dominio;
using Lansazo.AlphaBook.Dominio.DTO;

namespace Lansazo.AlphaBook.Servicos.Contratos
{
    [ServiceContract]
    public partial interface IServicoEmail
    {
        [OperationContract]
        IEnumerable<EmailDto> ListarEmail(int ordenacao, int tipo, int pagina, string termo);

        [OperationContract]
        EmailDto ObterEmail(long emailId);

        [OperationContract]
        void AtualizarEmail(Email email);

        [OperationContract]
        void RemoverEmail(int emailId);

        /// <summary>
        /// Only type, project and user are required; the other ids default to null.
        /// </summary>
        [OperationContract]
        EmailDto ObterInformacoesEmail(int tipoEmail, long idProjeto, int idUsuario, long? idPostagem = null, long? idCompromisso = null,
                                       long? idUsuarioAnterior = null, long? idUsuarioNovo = null, long? idArquivo = null);

        [OperationContract]
        void SalvarEmail(string destinatario, string assunto, string descricao);
    }
}
