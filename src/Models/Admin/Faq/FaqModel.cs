/*
 * Carries a FAQ entry between the admin views, the FaqDto that IServicoFaq returns and the domain
 * Faq.
 */
using System;
using System.Web;
using Lansazo.AlphaBook.Dominio;
using Resource.Services;
using Lansazo.AlphaBook.Servicos.Contratos;
using Lansazo.AlphaBook.Dominio.DTO;

namespace Lansazo.AlphaBook.Models.Admin.Faq
{
    public class FaqModel
    {
        public int Id { get; set; }
        public string Titulo { get; set; }
        public string Descricao { get; set; }

        public Dominio.Faq CriarDominio()
        {
            return new Dominio.Faq
            {
                Id = Id,
                Titulo = Titulo,
                Descricao = Descricao
            };
        }

        /// <summary>
        /// Returns an empty model when faqId is null. Otherwise it fetches the entry by id,
        /// narrowed to int with an explicit cast, and maps it through CriarModel. It reads no field
        /// of the instance it is called on.
        /// </summary>
        public FaqModel CriarModelEdicao(long? faqId)
        {

            var model = new FaqModel();

            if (faqId != null)
            {
                using (var proxy = new Client<IServicoFaq>())
                {

                    var dto = proxy.Proxy.ObterFaq((Int32)faqId);

                    model = model.CriarModel(dto);

                }
            }

            return model;

        } 
        
        /// <summary>
        /// Copies the three fields into a new model, so faq must not be null.
        /// </summary>
        public FaqModel CriarModel(FaqDto faq)
        {
            return new FaqModel
            {
                Id = faq.Id,
                Titulo = faq.Titulo,
                Descricao = faq.Descricao
            };
        }
    }

    public class PesquisaFaqModel : BaseModelPesquisa
    {
        public string Termo { get; set; }
    }

}
