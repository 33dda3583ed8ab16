using System;
using System.Collections.Generic;
using Lansazo.AlphaBook.Dominio;
using Lansazo.AlphaBook.Dominio.DTO;
using Lansazo.AlphaBook.Servicos.Contratos;

namespace Lansazo.AlphaBook.Servicos
{
    public class ServicoTaxonomia : ServicoBase, IServicoTaxonomia
    {
        public IEnumerable<Taxonomia> ListarTaxonomias(long? classificacaoId, bool template)
        {
            throw new NotImplementedException();
        }

        public void Salvar(Taxonomia taxonomia)
        {
            throw new NotImplementedException();
        }

        public void Excluir(Taxonomia taxonomia)
        {
            throw new NotImplementedException();
        }

        public IEnumerable<ClassificacaoTaxonomiaDto> ListarClassificacoes(long? classificacaoId, long? taxonomiaId, long? privacidadeId, string termo, int? ordenacao, int? tipo, int pagina, int tamanhoPagina)
        {
            throw new NotImplementedException();
        }

        public void SalvarClassificacao(ClassificacaoTaxonomia classificacao)
        {
            throw new NotImplementedException();
        }

        public void ExcluirClassificacao(ClassificacaoTaxonomia classificacao)
        {
            throw new NotImplementedException();
        }
    }
}
