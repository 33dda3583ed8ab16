using System;
using System.Collections.Generic;
using Dapper;
using Lansazo.AlphaBook.Dominio;
using Lansazo.AlphaBook.Dominio.DTO;
using Lansazo.AlphaBook.Servicos.Contratos;

namespace Lansazo.AlphaBook.Servicos
{
    public class ServicoTimeline : ServicoBase, IServicoTimeline
    {
        /// <summary>
        /// As opções de privacidade (tabela de referência), pelo código.
        /// </summary>
        public IEnumerable<Privacidade> ListarPrivacidade()
        {
            return Conexao.Query<Privacidade>("select id, nome from privacidade order by id");
        }
    }
}
