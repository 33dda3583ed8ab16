/*
 * Builds the email edit model. With an id, the email is loaded from the email service. Without
 * one, an empty EmailDto stands for a new record to be filled in.
 */
using Lansazo.AlphaBook.Dominio.DTO;
using Lansazo.AlphaBook.Servicos.Contratos;
using System.Web;
using Resource.Services;

namespace Lansazo.AlphaBook.Models.Admin
{
    public class EmailModel
    {
        public EmailDto EmailEdicao { get; set; }

        public EmailModel CriarModelEdicao(long? emailId)
        {
            var model = new EmailModel();

            if (emailId.HasValue)
            {
                using (var client = new Client<IServicoEmail>())
                {
                    model.EmailEdicao = client.Proxy.ObterEmail(emailId.Value);
                }
            }
            else
            {
                model.EmailEdicao = new EmailDto();
            }

            return model;
        }
    }
}
