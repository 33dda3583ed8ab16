using System;
using System.Collections.Generic;
using Lansazo.AlphaBook.Dominio;
using Lansazo.AlphaBook.Dominio.DTO;
using Lansazo.AlphaBook.Servicos.Contratos;

namespace Lansazo.AlphaBook.Servicos
{
    public class ServicoContato : ServicoBase, IServicoContato
    {
        public IEnumerable<Categoria> ListarCategoria()
        {
            throw new NotImplementedException();
        }

        public IEnumerable<Categoria> ListarCategoriasContato(string termo, int? ordenacao, int pagina, int? tamanhoPagina)
        {
            throw new NotImplementedException();
        }

        public Categoria ObterCategoria(int categoriaId)
        {
            throw new NotImplementedException();
        }

        public int SalvarCategoriaContato(Categoria categoria)
        {
            throw new NotImplementedException();
        }

        public void ExcluirCategoriaContato(Categoria categoria)
        {
            throw new NotImplementedException();
        }

        public bool ExistemContatosAssociados(Categoria categoria)
        {
            throw new NotImplementedException();
        }
    }
}
