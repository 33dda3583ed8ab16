using System;
using System.Collections.Generic;
using Lansazo.AlphaBook.Dominio;
using Lansazo.AlphaBook.Dominio.DTO;
using Lansazo.AlphaBook.Servicos.Contratos;

namespace Lansazo.AlphaBook.Servicos
{
    public class ServicoProjeto : ServicoBase, IServicoProjeto
    {
        public IEnumerable<StatusProjetoDto> ListarStatusProjetos(long? statusId, long? departamentoId, string termo, int? ordenacao, int? tipo, int pagina, int? tamanhoPagina)
        {
            throw new NotImplementedException();
        }

        public void SalvarStatusProjeto(StatusProjeto status)
        {
            throw new NotImplementedException();
        }

        public void ExcluirStatusProjeto(StatusProjeto status)
        {
            throw new NotImplementedException();
        }

        public IEnumerable<LinkDto> ListarLink(int ordenacao, int tipo, int pagina, string termo)
        {
            throw new NotImplementedException();
        }

        public LinkDto ObterLink(int linkId)
        {
            throw new NotImplementedException();
        }

        public IEnumerable<IconeLink> ListarIconesLink()
        {
            throw new NotImplementedException();
        }

        public void SalvarLink(Link link)
        {
            throw new NotImplementedException();
        }

        public void RemoverLink(int linkId)
        {
            throw new NotImplementedException();
        }

        public IEnumerable<Uso> PesquisarUsos(int ordenacao, int tipo, int pagina)
        {
            throw new NotImplementedException();
        }

        public Uso ObterUso(int id)
        {
            throw new NotImplementedException();
        }

        public void SalvarUso(Uso uso)
        {
            throw new NotImplementedException();
        }

        public void ExcluirUso(int id)
        {
            throw new NotImplementedException();
        }

        public IEnumerable<Produto> PesquisarProdutos(int ordenacao, int tipo, int pagina)
        {
            throw new NotImplementedException();
        }

        public Produto ObterProduto(int id)
        {
            throw new NotImplementedException();
        }

        public void SalvarProduto(Produto produto)
        {
            throw new NotImplementedException();
        }

        public void ExcluirProduto(int id)
        {
            throw new NotImplementedException();
        }
    }
}
