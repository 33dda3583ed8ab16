/*
 * Contact-service operations around one contact: lookup lists for contact and phone types, reading
 * and saving the contact, lookups by CPF/CNPJ and by CRECI that also take a contact id, paged
 * ratings, the contact's posts and its projects. Several calls carry a usuarioId beside the
 * contact id.
 */
using System.Collections.Generic;
using System.ServiceModel;
using Lansazo.AlphaBook.Dominio;
using Lansazo.AlphaBook.Dominio.DTO;
using Lansazo.AlphaBook.Dominio.DTO.Projeto;

namespace Lansazo.AlphaBook.Servicos.Contratos
{
    /// <summary>
    /// Cadastro de contatos, avaliações, postagens e projetos do contato (J26-J29).
    /// </summary>
    public partial interface IServicoContato
    {
        [OperationContract]
        IEnumerable<Categoria> ListarTiposContato();

        [OperationContract]
        IEnumerable<TipoTelefoneDto> ListarTipoTelefone();

        [OperationContract]
        ContatoDto ObterContato(long contatoId, int usuarioId);

        [OperationContract]
        long SalvarContato(Contato contato, int usuarioId);

        [OperationContract]
        string ObterContatoCpfCnpj(string cpf, string cnpj, long contatoId);

        [OperationContract]
        string ObterContatoCRECI(string creci, long contatoId);

        /// <summary>
        /// Only contatoId is required; the filters default to null, but those defaults reach only
        /// callers compiled against this interface, since WCF metadata does not carry parameter
        /// defaults.
        /// </summary>
        [OperationContract]
        IEnumerable<AvaliacaoContatoDto> ListarAvaliacoes(long contatoId, int? ordenacao = null, int? tipo = null, int? pagina = null, string texto = null, string notas = null);

        [OperationContract]
        AvaliacaoContatoDto ObterAvaliacao(long avaliacaoId);

        [OperationContract]
        AvaliacaoContatoDto AvaliarContato(AvaliacaoContatoDto avaliacao, int usuarioId);

        [OperationContract]
        void ExcluirAvaliacao(long avaliacaoId, long contatoId);

        [OperationContract]
        IEnumerable<PostagemDto> CarregarPostContato(int usuarioId, long contatoId, int? pagina, int? tipo, string orderby);

        [OperationContract]
        void SalvarProjetosContato(long contatoId, long[] projetos, int usuarioId);
    }
}
