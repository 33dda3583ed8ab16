/*
 * View model for the land section of a project, carrying its address, registration numbers, areas
 * and a second city. Every instance, including the ones CriarModel creates, calls the location
 * service in its constructor to fill the state list. CriarModel copies a DadosTerrenoDto field by
 * field. CriarDominio goes the other way, parsing the polygon text in Coordenadas into ordered
 * points and attaching cities only by id and state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Mvc;
using Lansazo.AlphaBook.Dominio;
using Lansazo.AlphaBook.Dominio.DTO;
using Lansazo.AlphaBook.Dominio.DTO.Projeto;
using Lansazo.AlphaBook.Dominio.Localizacao;
using Lansazo.AlphaBook.Servicos.Contratos;
using Resource.Services;

namespace Lansazo.AlphaBook.Models.Home
{
    public class DadosTerrenoModel
    {
        public long Id { get; set; }
        public string CEP { get; set; }
        public string Logradouro { get; set; }
        public int? Numero { get; set; }
        public string Complemento { get; set; }
        public string Bairro { get; set; }
        public string EstadoId { get; set; }
        public string Estado { get; set; }
        public int? CidadeId { get; set; }
        public string Cidade { get; set; }
        public int? MatriculaUnificada { get; set; }
        public decimal? AreaTotal { get; set; }
        public decimal? AreaPoligono { get; set; }
        public string EstadoSecundario { get; set; }
        public string EstadoSecundarioId { get; set; }
        public int? CidadeSecundariaId { get; set; }
        public string CidadeSecundaria { get; set; }
        public Matricula[] Matriculas { get; set; }
        public IEnumerable<SelectListItem> UFs { get; set; }
        public long IdProjeto { get; set; }
        /// <summary>
        /// Polygon text: points separated by single spaces, each written as
        /// latitude|longitude|order.
        /// </summary>
        public string Coordenadas { get; set; }
        public bool PermitidoAlteracao { get; set; }

        public DadosTerrenoModel()
        {
            using (var servicoLocalizacao = new Client<IServicoLocalizacao>())
            {
                // Each state's Id serves as both the text and the value of its option.
                UFs = servicoLocalizacao.Proxy.ListarUf().ToList().ToSelectList(x => x.Id, x => x.Id);
            }
        }

        public static DadosTerrenoModel CriarModel(DadosTerrenoDto dadosTerreno)
        {
            return new DadosTerrenoModel
                       {
                           Id = dadosTerreno.Id,
                           AreaPoligono = dadosTerreno.AreaPoligono,
                           Bairro = dadosTerreno.Bairro,
                           AreaTotal = dadosTerreno.AreaTotal,
                           CEP = dadosTerreno.Cep,
                           Cidade = dadosTerreno.Cidade,
                           CidadeId = dadosTerreno.CidadeId,
                           Complemento = dadosTerreno.Complemento,
                           Estado = dadosTerreno.Estado,
                           EstadoId = dadosTerreno.EstadoId,
                           EstadoSecundario = dadosTerreno.EstadoSecundario,
                           EstadoSecundarioId = dadosTerreno.EstadoSecundarioId,
                           CidadeSecundaria = dadosTerreno.CidadeSecundaria,
                           CidadeSecundariaId = dadosTerreno.CidadeSecundariaId,
                           Logradouro = dadosTerreno.Logradouro,
                           MatriculaUnificada = dadosTerreno.MatriculaUnificada,
                           Numero = dadosTerreno.Numero,
                           Matriculas = dadosTerreno.Matriculas,
                           PermitidoAlteracao = dadosTerreno.PermitidoAlteracao,
                           IdProjeto = dadosTerreno.ProjetoId
                       };
        }

        public DadosTerreno CriarDominio()
        {
            // A null or empty Coordenadas gives an empty list, never null.
            var coordenadas = new List<CoordenadaTerreno>();
            if (!string.IsNullOrEmpty(Coordenadas))
            {
                // For example, "-23.5|-46.6|1 -23.6|-46.7|2" yields two points with Ordem 1 and 2.
                // A piece without exactly three parts, such as the empty one left by two spaces,
                // is skipped. Non-numeric parts throw FormatException. Dots become commas before
                // decimal.Parse, which reads the current culture.
                coordenadas = Coordenadas.Split(' ')
                    .Select(ponto => ponto.Split('|'))
                    .Where(itens => itens.Length == 3)
                    .Select(itens => new CoordenadaTerreno
                    {
                        Latitude = decimal.Parse(itens[0].Replace('.', ',')),
                        Longitude = decimal.Parse(itens[1].Replace('.', ',')),
                        Ordem = int.Parse(itens[2])
                    })
                    .ToList();
            }

            // State and city names are not copied; only their ids reach the domain below.
            var dadosTerreno = new DadosTerreno
            {
                Id = Id,
                AreaPoligono = AreaPoligono,
                AreaTotal = AreaTotal,
                Bairro = Bairro,
                Cep = CEP,
                Complemento = Complemento,
                Logradouro = Logradouro,
                MatriculaUnificada = MatriculaUnificada,
                Matriculas = Matriculas,
                Numero = Numero,
                CoordenadaTerreno = coordenadas
            };

            // The secondary city is kept only when a primary city exists, with its own state,
            // EstadoSecundarioId.
            if (CidadeId != null)
            {
                // EstadoId is placed in the UF as given, even when null.
                dadosTerreno.Cidade = new Cidade { Id = CidadeId.Value, UF = new UF { Id = EstadoId } };
                if (CidadeSecundariaId != null)
                {
                    dadosTerreno.CidadeSecundaria = new Cidade { Id = CidadeSecundariaId.Value, UF = new UF { Id = EstadoSecundarioId } }; 
                }
            }
            return dadosTerreno;
        }
    }
}
