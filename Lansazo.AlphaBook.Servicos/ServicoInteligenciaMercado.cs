using System;
using Lansazo.AlphaBook.Dominio.DTO;
using Lansazo.AlphaBook.Servicos.Contratos;

namespace Lansazo.AlphaBook.Servicos
{
    public class ServicoInteligenciaMercado : ServicoBase, IServicoInteligenciaMercado
    {
        /// <summary>
        /// Dados de mercado da cidade do projeto (J20).
        /// </summary>
        public DadosCidadeDto ObterDadosCidadePorProjeto(long projetoId)
        {
            throw new NotImplementedException();
        }
    }
}
