using System;
using System.Collections.Generic;
using Lansazo.AlphaBook.Dominio;
using Lansazo.AlphaBook.Dominio.DTO;
using Lansazo.AlphaBook.Servicos.Contratos;

namespace Lansazo.AlphaBook.Servicos
{
    public class ServicoTimeline : ServicoBase, IServicoTimeline
    {
        public IEnumerable<Privacidade> ListarPrivacidade()
        {
            throw new NotImplementedException();
        }
    }
}
