/*
 * Converts contract information between the InformacaoContrato domain object and this form model.
 * PreencherModel builds the model from domain data plus the project Id, and CriarDominio goes the
 * other way. Advance payments switch between array and list, and stay null when absent.
 */
using System;
using System.Linq;
using System.Web;
using Lansazo.AlphaBook.Dominio;

namespace Lansazo.AlphaBook.Models.Home
{
    public class InformacoesContratoModel
    {
        public long Id { get; set; }
        public long IdProjeto { get; set; }
        public DateTime? DataAssinatura { get; set; }
        public string Particularidades { get; set; }
        public ParticularidadeAdiantamento[] Adiantamentos { get; set; }
        public bool PermitidoAlteracao { get; set; }

        /// <summary>
        /// IdProjeto and PermitidoAlteracao are not copied into the domain object.
        /// </summary>
        public InformacaoContrato CriarDominio()
        {
            return new InformacaoContrato
                {
                    Id = Id,
                    DataAssinatura = DataAssinatura,
                    Particularidades = Particularidades,
                    Adiantamentos = Adiantamentos != null ? Adiantamentos.ToList() : null
                };
        }

        public static InformacoesContratoModel PreencherModel(InformacaoContrato informacoesContrato, long idProjeto)
        {
            // With no stored contract, the model is still tied to its project, with Id at 0 and
            // the other fields null or false.
            if (informacoesContrato == null)
            {
                return new InformacoesContratoModel { IdProjeto = idProjeto };
            }
            var model = new InformacoesContratoModel
                {
                    Id = informacoesContrato.Id,
                    DataAssinatura = informacoesContrato.DataAssinatura,
                    Particularidades = informacoesContrato.Particularidades
                };
            if (informacoesContrato.Adiantamentos != null)
            {
                model.Adiantamentos = informacoesContrato.Adiantamentos.ToArray();
            }
            model.IdProjeto = idProjeto;
            return model;
        }
    }
}
