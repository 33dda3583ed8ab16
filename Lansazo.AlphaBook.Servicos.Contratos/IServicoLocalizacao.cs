using System.Collections.Generic;
using System.ServiceModel;
using Lansazo.AlphaBook.Dominio.DTO;
using Lansazo.AlphaBook.Dominio.Localizacao;

namespace Lansazo.AlphaBook.Servicos.Contratos
{
    [ServiceContract]
    public partial interface IServicoLocalizacao
    {
        [OperationContract]
        IEnumerable<UF> ListarUf();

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
    }
}
