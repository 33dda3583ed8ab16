using System;
using System.Collections.Generic;
using Lansazo.AlphaBook.Dominio;
using Lansazo.AlphaBook.Dominio.DTO;
using Lansazo.AlphaBook.Servicos.Contratos;

namespace Lansazo.AlphaBook.Servicos
{
    public class ServicoFaq : ServicoBase, IServicoFaq
    {
        public IEnumerable<FaqDto> ListarFaqs(string termo, int pagina, int tamanhoPagina)
        {
            throw new NotImplementedException();
        }

        public FaqDto ObterFaq(int faqId)
        {
            throw new NotImplementedException();
        }

        public void Salvar(Faq faq)
        {
            throw new NotImplementedException();
        }

        public void Excluir(int faqId)
        {
            throw new NotImplementedException();
        }
    }
}
