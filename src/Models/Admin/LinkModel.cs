/*
 * Builds the link edit model. An existing link is loaded from the project service by id, or an
 * empty LinkDto stands for a new one. The link icons are then loaded through a second, separate
 * client, whichever branch ran.
 */
using Lansazo.AlphaBook.Dominio;
using Lansazo.AlphaBook.Dominio.DTO;
using System.Collections.Generic;

using Lansazo.AlphaBook.Servicos.Contratos;
using Resource.Services;

namespace Lansazo.AlphaBook.Models.Admin
{
    public class LinkModel
    {
        public LinkDto LinkEdicao { get; set; }
        public IEnumerable<IconeLink> IconesLinks { get; set; }

        public LinkModel CriarModelEdicao(int? linkId)
        {
            var model = new LinkModel();

            if (linkId.HasValue)
            {
                using (var client = new Client<IServicoProjeto>())
                {
                    model.LinkEdicao = client.Proxy.ObterLink(linkId.Value);
                }
            }
            else
            {
                // Porque será um novo link
                model.LinkEdicao = new LinkDto();
            }

            // Trazer os icones de links
            using (var client = new Client<IServicoProjeto>())
            {
                // Runs for both new and existing links, so the icon choices are always present on
                // the returned model.
                model.IconesLinks = client.Proxy.ListarIconesLink();
            }

            return model;
        }
    }
}
