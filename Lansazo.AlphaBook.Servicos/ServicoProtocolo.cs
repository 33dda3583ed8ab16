using System;
using System.Collections.Generic;
using Lansazo.AlphaBook.Dominio;
using Lansazo.AlphaBook.Dominio.DTO;
using Lansazo.AlphaBook.Servicos.Contratos;

namespace Lansazo.AlphaBook.Servicos
{
    public class ServicoProtocolo : ServicoBase, IServicoProtocolo
    {
        public IEnumerable<StatusProtocoloDto> ListarStatusProtocolo(int ordenacao, int tipo, int pagina, string termo)
        {
            throw new NotImplementedException();
        }

        public StatusProtocoloDto ObterStatusProtocolo(long statusId)
        {
            throw new NotImplementedException();
        }

        public void SalvarStatusProtocolo(StatusProtocolo status)
        {
            throw new NotImplementedException();
        }

        public void ExcluirStatusProtocolo(StatusProtocolo status)
        {
            throw new NotImplementedException();
        }
    }
}
