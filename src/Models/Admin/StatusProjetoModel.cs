/*
 * Builds the project-status models. CriarModel loads only the department list for a new status.
 * CriarModelEdicao also loads the status to edit from the project service by id, or starts an
 * empty StatusProjetoDto. Both return a fresh instance rather than filling the one they are called
 * on.
 */
using Lansazo.AlphaBook.Dominio;
using Lansazo.AlphaBook.Dominio.DTO;
using System.Collections.Generic;
using System.Linq;

using Lansazo.AlphaBook.Servicos.Contratos;
using Resource.Services;

namespace Lansazo.AlphaBook.Models.Admin
{
    public class StatusProjetoModel
    {
        public StatusProjetoDto StatusEdicao { get; set; }
        public IEnumerable<Departamento> Departamentos { get; set; }

        public StatusProjetoModel CriarModel()
        {
            var model = new StatusProjetoModel();

            using (var client = new Client<IServicoDepartamento>())
            {
                model.Departamentos = client.Proxy.ListarDepartamentos("");
            }

            return model;
        }

        public StatusProjetoModel CriarModelEdicao(long? statusId)
        {
            var model = new StatusProjetoModel();

            using (var client = new Client<IServicoDepartamento>())
            {
                model.Departamentos = client.Proxy.ListarDepartamentos("");
            }

            if (statusId.HasValue)
            {
                using (var client = new Client<IServicoProjeto>())
                {
                    // Asks for page 1 at 20 per page with only the status id as a filter, then
                    // takes the first item. First throws if nothing matches.
                    model.StatusEdicao = client.Proxy.ListarStatusProjetos(statusId: statusId, departamentoId: null, termo: null,
                        ordenacao: null, tipo: null, pagina: 1, tamanhoPagina: 20).First();
                }
            }
            else
            {
                model.StatusEdicao = new StatusProjetoDto();
            }

            return model;
        }
    }
}
