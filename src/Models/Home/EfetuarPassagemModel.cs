/*
 * Form model for passing a project to another department. The constructor taking a user id first
 * asks the user service for that user's department, then lists every other department as an
 * option. CriarDominio packs the chosen department, the pending items and the remarks into a
 * Passagem stamped with the server's local time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Mvc;
using Lansazo.AlphaBook.Dominio;
using Lansazo.AlphaBook.Servicos.Contratos;
using Resource.Services;

namespace Lansazo.AlphaBook.Models.Home
{
    public class EfetuarPassagemModel
    {
        public long IdProjeto { get; set; }
        public long IdDepartamento { get; set; }
        public string Pendencias { get; set; }
        public string Consideracoes { get; set; }
        public IEnumerable<SelectListItem> Departamentos { get; set; }

        public EfetuarPassagemModel()
        {
        }

        public EfetuarPassagemModel(int idUsuario)
        {
            Departamento departamentoUsuario;
            using (var servicoUsuario = new Client<IServicoUsuario>())
            {
                departamentoUsuario = servicoUsuario.Proxy.ObterDepartamento(idUsuario);
            }

            using (var servicoDepartamento = new Client<IServicoDepartamento>())
            {
                // The user's own department is left out of the options.
                Departamentos = servicoDepartamento.Proxy.ListarDepartamentos().Where(a => a.Id != departamentoUsuario.Id).ToList().ToSelectList(text => text.Nome, value => value.Id);
            }
        }

        public Passagem CriarDominio()
        {
            return new Passagem
            {
                Consideracao = Consideracoes,
                Pendencia = Pendencias,
                DataInclusao = DateTime.Now,
                Projeto = new DadosProjeto { Id = IdProjeto},
                Destino = new DadosPassagem {Departamento = new Departamento {Id = IdDepartamento }}
            };
        }
    }
}
