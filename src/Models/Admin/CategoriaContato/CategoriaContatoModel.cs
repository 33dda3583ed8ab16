/*
 * Carries a contact category between the admin views and the domain Categoria, and loads the full
 * category list from IServicoContato in its constructor. Because CriarModel builds a new instance,
 * each model it returns also makes that service call. CriarDominio maps a null Id to 0 and does
 * not copy NomeCategoriaPai back.
 */
using System.Collections.Generic;
using Lansazo.AlphaBook.Dominio;
using Resource.Services;
using Lansazo.AlphaBook.Servicos.Contratos;

namespace Lansazo.AlphaBook.Models.Admin.CategoriaContato
{
    public class CategoriaContatoModel
    {
        public int? Id { get; set; }
        public int? IdPai { get; set; }
        public string Nome { get; set; }
        public string NomeCategoriaPai { get; set; }

        public IEnumerable<Categoria> Categorias { get; set; }

        public CategoriaContatoModel()
        {
            using (var proxy = new Client<IServicoContato>())
            {
                Categorias = proxy.Proxy.ListarCategoria();
            }
        }

        public CategoriaContatoModel CriarModel(Categoria categoria)
        {
            return new CategoriaContatoModel
            {
                Id = categoria.Id,
                Nome = categoria.Nome,
                IdPai = categoria.CategoriaPaiId,
                NomeCategoriaPai = categoria.NomeCategoriaPai
            };
        }

        public Categoria CriarDominio()
        {
            return new Categoria
            {
                Id = Id ?? 0,
                CategoriaPaiId = this.IdPai,
                Nome = this.Nome
            };
        }

    }

    public class PesquisaCategoriaContatoModel : BaseModelPesquisa
    {
        public string Termo { get; set; }
    }

}
