/*
 * Maps cities between the admin views and the domain Cidade, and fills a state drop-down from
 * IServicoLocalizacao in both the edit model and the search model. Each constructor calls
 * ListarUf, including for the instance that CriarModel creates. The state travels only as
 * SiglaEstado, which becomes UF.Id in both directions. NomeEstado is filled only when reading from
 * the domain.
 */
using System.Collections.Generic;
using System.Linq;
using Lansazo.AlphaBook.Dominio.Localizacao;
using Lansazo.AlphaBook.Infra.Excel;
using Lansazo.AlphaBook.Servicos.Contratos;
using Resource.Services;
using System.Web.Mvc;
using System.ComponentModel.DataAnnotations;

namespace Lansazo.AlphaBook.Models.Admin.Cidade
{
    public class CidadeModel
    {
        public int? Id { get; set; }
        public string Nome { get; set; }
        public decimal? Latitude { get; set; }
        public decimal? Longitude { get; set; }
        public string NomeEstado { get; set; }
        public string SiglaEstado { get; set; }

        public IEnumerable<SelectListItem> Ufs { get; set; }

        public CidadeModel()
        {
            using (var proxy = new Client<IServicoLocalizacao>())
            {
                // Select is lazy, but ListarUf itself runs before the client is disposed; only
                // the projection to SelectListItem runs when Ufs is enumerated.
                Ufs = proxy.Proxy.ListarUf().Select(t => new SelectListItem  { Text = t.Nome, Value = t.Id });
            }
        }

        /// <summary>
        /// The UF built here holds only Id, and its other members keep their defaults. A null Id
        /// becomes 0.
        /// </summary>
        public Lansazo.AlphaBook.Dominio.Localizacao.Cidade CriarDominio()
        {
            return new Dominio.Localizacao.Cidade
            {
                Id = this.Id ?? 0,
                UF = new Dominio.Localizacao.UF() { Id = this.SiglaEstado },
                Nome = this.Nome,
                Latitude = this.Latitude,
                Longitude = this.Longitude
            };
        }

        /// <summary>
        /// Reads cidade.UF.Id and cidade.UF.Nome, so cidade.UF must be set.
        /// </summary>
        public CidadeModel CriarModel(Lansazo.AlphaBook.Dominio.Localizacao.Cidade cidade)
        {
            return new CidadeModel
            {
                 Id = cidade.Id,
                 SiglaEstado = cidade.UF.Id,
                 NomeEstado = cidade.UF.Nome,
                 Nome = cidade.Nome,
                 Latitude = cidade.Latitude,
                 Longitude = cidade.Longitude
            };
        }
    }

    public class PesquisaCidadeModel : BaseModelPesquisa
    {
        public char? Letra { get; set; }
        public string Termo { get; set; }
        public string[] Estados { get; set; }

        public IEnumerable<SelectListItem> Ufs { get; set; }

        /// <summary>
        /// Fills the state list as CidadeModel does: ListarUf runs inside the block and only the
        /// lazy projection is left for when Ufs is enumerated.
        /// </summary>
        public PesquisaCidadeModel()
        {
            using (var proxy = new Client<IServicoLocalizacao>())
            {
                Ufs = proxy.Proxy.ListarUf().Select(t => new SelectListItem { Text = t.Nome, Value = t.Id });
            }
        }
    }

}
