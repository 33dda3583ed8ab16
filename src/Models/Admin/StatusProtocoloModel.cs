/*
 * Builds the protocol-status models. CriarModel loads only the department list. CriarModelEdicao
 * loads the status directly by id from the protocol service, or starts an empty
 * StatusProtocoloDto, and loads no departments. Both return a new instance.
 */
using Lansazo.AlphaBook.Dominio;
using Lansazo.AlphaBook.Dominio.DTO;
using System.Collections.Generic;

using Lansazo.AlphaBook.Servicos.Contratos;
using Resource.Services;

namespace Lansazo.AlphaBook.Models.Admin
{
    public class StatusProtocoloModel
    {
        public StatusProtocoloDto StatusEdicao { get; set; }
        /// <summary>
        /// Filled by CriarModel only, so it stays null on models from CriarModelEdicao.
        /// </summary>
        public IEnumerable<Departamento> Departamentos { get; set; }

        public StatusProtocoloModel CriarModel()
        {
            var model = new StatusProtocoloModel();

            using (var client = new Client<IServicoDepartamento>())
            {
                model.Departamentos = client.Proxy.ListarDepartamentos("");
            }

            return model;
        }

        public StatusProtocoloModel CriarModelEdicao(long? statusId)
        {
            var model = new StatusProtocoloModel();

            if (statusId.HasValue)
            {
                using (var client = new Client<IServicoProtocolo>())
                {
                    model.StatusEdicao = client.Proxy.ObterStatusProtocolo(statusId.Value);
                }
            }
            else
            {
                model.StatusEdicao = new StatusProtocoloDto();
            }

            return model;
        }
    }
}
