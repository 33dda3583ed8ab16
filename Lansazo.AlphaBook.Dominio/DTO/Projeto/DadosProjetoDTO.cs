/*
 * Carries a project's data between the screen and the domain. Display names for status, product,
 * responsible, department and cities travel beside their ids, and the three lists fill the form's
 * choice fields. CriarDominio turns the form back into a DadosProjeto but carries over only Id,
 * Nome, Codigo and the three chosen ids.
 */
using System;
using System.Collections.Generic;
using System.Web.Mvc;

namespace Lansazo.AlphaBook.Dominio.DTO.Projeto
{
    /// <summary>
    /// Dados do projeto (tela e formulário). DepartamentoId é o do usuário que vê a tela; as
    /// listas servem aos campos de escolha.
    /// </summary>
    public class DadosProjetoDTO
    {
        public long Id { get; set; }
        public string Nome { get; set; }
        public string Codigo { get; set; }
        public long? StatusId { get; set; }
        public string NomeStatus { get; set; }
        public int? ProdutoId { get; set; }
        public string NomeProduto { get; set; }
        public int? UsuarioResponsavelId { get; set; }

        /// <summary>
        /// O responsável pelo projeto (UsuarioResponsavelId), pelo nome com que a agenda o lê.
        /// </summary>
        public int? ResponsavelId { get { return UsuarioResponsavelId; } }

        public string NomeResponsavel { get; set; }
        public long DepartamentoId { get; set; }
        public string NomeDepartamento { get; set; }
        public string EstadoId { get; set; }
        public int? CidadeId { get; set; }
        public string NomeCidade { get; set; }
        public string EstadoSecundarioId { get; set; }
        public int? CidadeSecundariaId { get; set; }
        public string NomeCidadeSecundaria { get; set; }
        public DateTime DataCadastro { get; set; }
        public bool PermitidoAlteracao { get; set; }

        public IEnumerable<SelectListItem> UFs { get; set; }
        public IEnumerable<StatusProjetoDto> StatusProjeto { get; set; }
        public IEnumerable<Produto> Produtos { get; set; }

        public DadosProjeto CriarDominio()
        {
            // An id that is null gives a null reference, not an object with Id zero. For example,
            // StatusId null leaves Status null. Department, cities, DataCadastro and
            // PermitidoAlteracao are not copied, so the result keeps their defaults.
            return new DadosProjeto
            {
                Id = Id,
                Nome = Nome,
                Codigo = Codigo,
                Status = StatusId.HasValue ? new StatusProjeto { Id = StatusId.Value } : null,
                Produto = ProdutoId.HasValue ? new Produto { Id = ProdutoId.Value } : null,
                UsuarioResponsavel = UsuarioResponsavelId.HasValue ? new Usuario { Id = UsuarioResponsavelId } : null
            };
        }
    }
}
