using System;
using System.Collections.Generic;
using Lansazo.AlphaBook.Dominio;
using Lansazo.AlphaBook.Dominio.DTO;
using Lansazo.AlphaBook.Servicos.Contratos;

namespace Lansazo.AlphaBook.Servicos
{
    public class ServicoEmail : ServicoBase, IServicoEmail
    {
        public IEnumerable<EmailDto> ListarEmail(int ordenacao, int tipo, int pagina, string termo)
        {
            throw new NotImplementedException();
        }

        public EmailDto ObterEmail(long emailId)
        {
            throw new NotImplementedException();
        }

        public void AtualizarEmail(Email email)
        {
            throw new NotImplementedException();
        }
    }
}
