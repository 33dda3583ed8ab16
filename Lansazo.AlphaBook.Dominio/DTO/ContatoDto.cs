/*
 * Flat view of a contact with names in place of nested objects, phone DTOs, linked projects,
 * rating data and confidentiality fields. CriarDominio rebuilds a Contato from it so the contact's
 * own export code can run on query results.
 */
using System.Collections.Generic;
using System.Linq;
using Lansazo.AlphaBook.Dominio.Localizacao;

namespace Lansazo.AlphaBook.Dominio.DTO
{
    public class ContatoDto
    {
        public long Id { get; set; }
        /// <summary>
        /// CriarDominio does not read Nome; the domain name comes from NomeContato.
        /// </summary>
        public string Nome { get; set; }
        /// <summary>
        /// CriarDominio does not read this string. It builds the category from IdTipoContato and
        /// NomeTipoContato instead.
        /// </summary>
        public string Categoria { get; set; }
        public string Cidade { get; set; }

        /// <summary>
        /// Contato principal do projeto da pesquisa.
        /// </summary>
        public bool Principal { get; set; }

        public string NomeContato { get; set; }
        public string NomeEmpresa { get; set; }
        public string Email { get; set; }
        public int IdTipoContato { get; set; }
        public string NomeTipoContato { get; set; }
        public TipoPessoa TipoPessoa { get; set; }
        public string CPF { get; set; }
        public string CNPJ { get; set; }
        public string CRECI { get; set; }
        public string CEP { get; set; }
        public string Endereco { get; set; }
        public long? Numero { get; set; }
        public string Complemento { get; set; }
        public string Bairro { get; set; }
        public string Observacao { get; set; }

        /// <summary>
        /// Estado da cidade do contato; IdUF, o estado gravado no contato (sem cidade).
        /// </summary>
        public string Estado { get; set; }
        public string IdUF { get; set; }
        public int? CidadeId { get; set; }
        public decimal? Latitude { get; set; }
        public decimal? Longitude { get; set; }
        public TelefoneDTO[] Telefones { get; set; }
        public IEnumerable<ProjetoDto> Projetos { get; set; }

        /// <summary>
        /// A avaliação do usuário da consulta e a média das notas do contato.
        /// </summary>
        public long? IdAvaliacao { get; set; }
        public decimal? MediaAvaliacao { get; set; }

        public ConfidencialidadeContato Confidencialidade { get; set; }
        /// <summary>
        /// CriarDominio builds UsuarioCriador from these three fields.
        /// </summary>
        public int IdUsuarioCriador { get; set; }
        public string NomeUsuarioCriador { get; set; }
        public string SobrenomeUsuarioCriador { get; set; }
        /// <summary>
        /// CriarDominio copies neither the department nor UsuariosConfidencialidade, so the rebuilt
        /// contact keeps only the Confidencialidade level.
        /// </summary>
        public long IdDepartamentoConfidencialidade { get; set; }
        public string NomeDepartamentoConfidencialidade { get; set; }
        public IEnumerable<UsuarioDto> UsuariosConfidencialidade { get; set; }

        /// <summary>
        /// Se o usuário da consulta vê os dados confidenciais (telefones, e-mail, endereço).
        /// </summary>
        public bool PodeVerDadosConfidenciais { get; set; }

        /// <summary>
        /// O contato de domínio com os dados do DTO (para a exportação).
        /// </summary>
        public Contato CriarDominio()
        {
            // A Cidade is always created, with Id 0 when CidadeId is null. Its UF comes from
            // Estado and falls back to IdUF. Because Cidade is never null, an export with
            // confidential data allowed always writes an ADR line, holding at least "Brasil". A
            // null Telefones array becomes an empty list. Principal, Projetos, the rating fields
            // and PodeVerDadosConfidenciais are not carried over.
            return new Contato
            {
                Id = Id,
                Nome = NomeContato,
                TipoPessoa = TipoPessoa,
                CPF = CPF,
                CNPJ = CNPJ,
                CRECI = CRECI,
                Categoria = new Categoria { Id = IdTipoContato, Nome = NomeTipoContato },
                Empresa = NomeEmpresa,
                Email = Email,
                CEP = CEP,
                Endereco = Endereco,
                Numero = Numero,
                Complemento = Complemento,
                Bairro = Bairro,
                Cidade = new Cidade { Id = CidadeId ?? 0, Nome = Cidade, UF = new UF { Id = Estado ?? IdUF } },
                Telefones = (Telefones ?? new TelefoneDTO[0]).Select(t => new Telefone
                {
                    Id = t.Id, DDD = t.DDD, Numero = t.Numero, IdTipoTelefone = t.IdTipoTelefone, DescricaoTipoTelefone = t.DescricaoTipoTelefone
                }).ToList(),
                Obervacoes = Observacao,
                Latitude = Latitude,
                Longitude = Longitude,
                Confidencialidade = Confidencialidade,
                UsuarioCriador = new Usuario { Id = IdUsuarioCriador, Nome = NomeUsuarioCriador, Sobrenome = SobrenomeUsuarioCriador }
            };
        }
    }
}
