using System;
using System.Collections.Generic;
using Lansazo.AlphaBook.Dominio.Localizacao;
using Lansazo.AlphaBook.Servicos.Contratos;

namespace Lansazo.AlphaBook.Servicos
{
    public class ServicoLocalizacao : ServicoBase, IServicoLocalizacao
    {
        public IEnumerable<UF> ListarUf()
        {
            throw new NotImplementedException();
        }

        public IEnumerable<Cidade> ListarCidades(int pagina, string estados, char? letra, string termo, int? tamanhoPagina, int? ordenacao, int? tipo)
        {
            throw new NotImplementedException();
        }

        public Cidade ObterCidadePorId(int cidadeId)
        {
            throw new NotImplementedException();
        }

        public void SalvarCidade(Cidade cidade)
        {
            throw new NotImplementedException();
        }

        public void ExcluirCidade(Cidade cidade)
        {
            throw new NotImplementedException();
        }

        public bool ExistemItensAssociadosCidade(Cidade cidade)
        {
            throw new NotImplementedException();
        }
    }
}
