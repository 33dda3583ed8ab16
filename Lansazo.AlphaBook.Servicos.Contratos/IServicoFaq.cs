/*
 * WCF contract for FAQ entries: page them by term and page size, list by term with an ultimaLinha
 * marker, and read, save or delete one by id.
 */
using System.Collections.Generic;
using System.ServiceModel;
using Lansazo.AlphaBook.Dominio;
using Lansazo.AlphaBook.Dominio.DTO;

namespace Lansazo.AlphaBook.Servicos.Contratos
{
    [ServiceContract]
    public interface IServicoFaq
    {
        [OperationContract]
        IEnumerable<FaqDto> ListarFaqs(string termo, int pagina, int tamanhoPagina);

        [OperationContract]
        IEnumerable<FaqDto> ListarFaqsFiltros(string termo, long ultimaLinha);

        [OperationContract]
        FaqDto ObterFaq(int faqId);

        [OperationContract]
        void Salvar(Faq faq);

        [OperationContract]
        void Excluir(int faqId);
    }
}
