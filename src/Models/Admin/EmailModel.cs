using Lansazo.AlphaBook.Dominio.DTO;
using Lansazo.AlphaBook.Servicos.Contratos;
using System.Web;
using Resource.Services;

namespace Lansazo.AlphaBook.Models.Admin
{
    public class EmailModel
    {
        public EmailDto StatusEdicao { get; set; }

        /// <summary>
        /// Without an id the form starts from an empty EmailDto; with one the template is fetched
        /// by id.
        /// </summary>
        public EmailModel CriarModelEdicao(long? statusId)
        {
            var model = new EmailModel();

            if (statusId.HasValue)
            {
                using (var client = new Client<IServicoEmail>())
                {
                    model.StatusEdicao = client.Proxy.ObterEmail(statusId.Value);
                }
            }
            else
            {
                model.StatusEdicao = new EmailDto();
            }

            return model;
        }
    }
}
