/*
 * View model for a contact form, carrying values between the contact service DTO, the view and the
 * Contato domain entity. The constructor that takes a user id calls the project, location, contact
 * and department services to fill the project and the drop-down lists. CriarModel runs that
 * constructor and then copies a ContatoDto over it. On post, CriarDominio turns the flat fields
 * back into a Contato, removing the masks from CPF/CNPJ and CEP, and from phone numbers through
 * CarregarTelefone. TextoConfidencialidade builds the notice shown for contacts restricted to a
 * department or to chosen users, and the parameterless constructor leaves every list null.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Web.Mvc;
using Lansazo.AlphaBook.Dominio;
using Lansazo.AlphaBook.Dominio.DTO;
using Lansazo.AlphaBook.Dominio.Localizacao;
using Lansazo.AlphaBook.Dominio.Mensagens;
using Lansazo.AlphaBook.Servicos.Contratos;
using Resource.Services;

namespace Lansazo.AlphaBook.Models.Home
{
    public class ContatoModel
    {
        public long? IdContato { get; set; }
        public long? IdAvaliacao { get; set; }
        public string NomeContato { get; set; }
        public string NomeEmpresa { get; set; }
        public string Email { get; set; }
        public int IdTipoContato { get; set; }
        public string NomeTipoContato { get; set; }
        public TipoPessoa TipoPessoa { get; set; }
        public decimal? MediaAvaliacao { get; set; }
        public TipoTelefone TipoTelefone { get; set; }
        public string CpfCnpj { get; set; }
        public string CRECI { get; set; }
        public string CPF { get; set; }
        public string CNPJ { get; set; }
        public string TipoPessoaId { get; set; }
        public string CEP { get; set; }
        public string Estado { get; set; }
        public int? CidadeId { get; set; }
        public string Cidade { get; set; }
        public string Endereco { get; set; }
        public string Complemento { get; set; }
        public long? Numero { get; set; }
        public string Bairro { get; set; }
        public string Observacao { get; set; }
        public long? IdTelefone { get; set; }
        public long? IdCelular { get; set; }
        public TelefoneDTO[] Telefones { get; set; }
        public ProjetoDto Projeto { get; set; }       
        public decimal? Latitude { get; set; }
        public decimal? Longitude { get; set; }
        /// <summary>
        /// Raw coordinate text, read by CriarDominio only when Latitude and Longitude are both
        /// null.
        /// </summary>
        public string Lat { get; set; }
        public string Long { get; set; }
        /// <summary>
        /// JSON of the contact's projects, produced with ToJson in CriarModel.
        /// </summary>
        public string ItensProjetos { get; set; }
        public IEnumerable<ProjetoDto> Projetos { get; set; }
        public IEnumerable<SelectListItem> TiposTelefone { get; set; }
        public IEnumerable<Categoria> Categorias { get; set; }
        public IEnumerable<SelectListItem> UFs { get; set; }
        public ConfidencialidadeContato Confidencialidade { get; set; }
        public bool PodeVerDadosConfidenciais { get; set; }

        public int IdUsuarioCriador { get; set; }
        public string NomeUsuarioCriador { get; set; }
        public string SobrenomeUsuarioCriador { get; set; }
        public long IdDepartamentoConfidencialidade { get; set; }
        public string NomeDepartamentoConfidencialidade { get; set; }
        /// <summary>
        /// Users named in TextoConfidencialidade, filled from the DTO; CriarDominio reads
        /// UsuariosConfidencialidadeIds instead.
        /// </summary>
        public IEnumerable<UsuarioDto> UsuariosConfidencialidade { get; set; }

        public IEnumerable<SelectListItem> DepartamentosConfidencialidade { get; set; }
        /// <summary>
        /// Ids of the users picked in the form; CriarDominio casts each from long to int when
        /// building a Usuario.
        /// </summary>
        public long[] UsuariosConfidencialidadeIds { get; set; }
        /// <summary>
        /// JSON of UsuariosConfidencialidade, produced with ToJson in CriarModel.
        /// </summary>
        public string ItensUsuariosConfidencialidade { get; set; }

        public string TextoConfidencialidade
        {
            get
            {
                if (Confidencialidade == ConfidencialidadeContato.Departamento)
                {
                    // DadosRestritos is formatted with the department name as its single argument.
                    return string.Format(Dominio.Mensagens.Contatos.DadosRestritos, NomeDepartamentoConfidencialidade);
                }
                if (Confidencialidade == ConfidencialidadeContato.Usuarios)
                {
                    var msgCriador = string.Empty;
                    // The creator leads the list unless IdUsuarioCriador is 1; with creator Nome
                    // Sobrenome and users A and B, the argument becomes "Nome Sobrenome, A, B".
                    if (IdUsuarioCriador != 1)
                    {
                        msgCriador = string.Format("{0} {1}, ", NomeUsuarioCriador, SobrenomeUsuarioCriador);
                    }
                    // UsuariosConfidencialidade must not be null here, since Select on null throws
                    // ArgumentNullException; with creator id 1 and no users, the argument is an
                    // empty string.
                    return string.Format(Dominio.Mensagens.Contatos.DadosRestritos,
                        msgCriador + string.Join(", ", UsuariosConfidencialidade.Select(u => u.NomeCompleto)));
                }

                // Any other confidentiality level gives no notice.
                return null;
            }
        }

        public ContatoModel() { }

        /// <summary>
        /// Each service client lives only within its using block, so every lookup is a separate
        /// call; a null projetoId gives an empty ProjetoDto and makes no project call.
        /// </summary>
        public ContatoModel(int usuarioId, long? projetoId = null)
        {
            using (var servicoProjeto = new Client<IServicoProjeto>())
            {
                Projeto = projetoId != null ? servicoProjeto.Proxy.ObterProjeto(projetoId.Value, usuarioId) : new ProjetoDto();                
                TipoPessoa = TipoPessoa.PessoaFisica;
            }

            using (var servicoLocalizacao = new Client<IServicoLocalizacao>())
            {
                // Each state is listed by its Id alone, used as both text and value.
                UFs = servicoLocalizacao.Proxy.ListarUf().Select(t => new SelectListItem { Text = t.Id, Value = t.Id });
            }
            using (var servicoContato = new Client<IServicoContato>())
            {
                Categorias = servicoContato.Proxy.ListarCategoria();
                // The invariant culture keeps the numeric option values independent of the server
                // culture.
                TiposTelefone = servicoContato.Proxy.ListarTipoTelefone().Select(t => new SelectListItem { Text = t.Descricao, Value = t.IdTipoTelefone.ToString(CultureInfo.InvariantCulture) });
            }
            using (var servicoDepartamento = new Client<IServicoDepartamento>())
            {
                DepartamentosConfidencialidade = servicoDepartamento.Proxy
                    .ListarDepartamentos().Select(t => new SelectListItem { Text = t.Nome, Value = t.Id.ToString(CultureInfo.InvariantCulture) });
            }

            // Defaults to true; CriarModel replaces it with the DTO's value.
            PodeVerDadosConfidenciais = true;
        }

        /// <summary>
        /// Runs the service-loading constructor first, then the initializer overwrites its values;
        /// Projeto is replaced by a ProjetoDto holding only projetoId, or 0 when none, so the
        /// project loaded by the constructor is not kept.
        /// </summary>
        public static ContatoModel CriarModel(ContatoDto contatoDto, int usuarioId, long? projetoId = null)
        {
            // CpfCnpj takes the CPF when it is non-empty and the CNPJ otherwise; Estado falls back
            // to IdUF when blank; projects and confidential users are stored as JSON text for the
            // view.
            return new ContatoModel(usuarioId, projetoId)
            {
                IdContato = contatoDto.Id,
                NomeContato = contatoDto.NomeContato,
                NomeEmpresa = contatoDto.NomeEmpresa,
                Email = contatoDto.Email,
                IdTipoContato = contatoDto.IdTipoContato,
                NomeTipoContato = contatoDto.NomeTipoContato,
                CEP = contatoDto.CEP,
                Endereco = contatoDto.Endereco,
                Numero = contatoDto.Numero,
                Complemento = contatoDto.Complemento,
                Bairro = contatoDto.Bairro,
                Observacao = contatoDto.Observacao,
                Telefones = contatoDto.Telefones,
                TipoPessoa = contatoDto.TipoPessoa,
                IdAvaliacao = contatoDto.IdAvaliacao,
                MediaAvaliacao = contatoDto.MediaAvaliacao,
                ItensProjetos = contatoDto.Projetos.ToJson(),
                CpfCnpj = !string.IsNullOrEmpty(contatoDto.CPF) ? contatoDto.CPF : contatoDto.CNPJ,
                CRECI = contatoDto.CRECI,
                Estado = (contatoDto.Estado.IsNullOrWhiteSpace()) ? contatoDto.IdUF : contatoDto.Estado,
                Cidade = contatoDto.Cidade,
                CidadeId = contatoDto.CidadeId,
                Latitude = contatoDto.Latitude,
                Longitude = contatoDto.Longitude,
                Projeto = new ProjetoDto() { Id = projetoId ?? 0 },
                Confidencialidade = contatoDto.Confidencialidade,
                IdUsuarioCriador = contatoDto.IdUsuarioCriador,
                NomeUsuarioCriador = contatoDto.NomeUsuarioCriador,
                SobrenomeUsuarioCriador = contatoDto.SobrenomeUsuarioCriador,
                IdDepartamentoConfidencialidade = contatoDto.IdDepartamentoConfidencialidade,
                NomeDepartamentoConfidencialidade = contatoDto.NomeDepartamentoConfidencialidade,
                UsuariosConfidencialidade = contatoDto.UsuariosConfidencialidade,
                ItensUsuariosConfidencialidade = contatoDto.UsuariosConfidencialidade.ToJson(),
                PodeVerDadosConfidenciais = contatoDto.PodeVerDadosConfidenciais
            };
        }

        /// <summary>
        /// Builds the Contato to be saved, stamping usuarioId as creator; a null IdContato becomes
        /// 0 and a null Projeto gives ProjetoId 0.
        /// </summary>
        public Contato CriarDominio(int usuarioId)
        {
            // The masked length decides the document type: a CPF mask 000.000.000-00 has 14
            // characters and goes to CPF, a CNPJ mask 00.000.000/0000-00 has 18 and goes to CNPJ;
            // a null CpfCnpj leaves both null.
            var contato = new Contato
            {
                Id = IdContato ?? 0,
                Nome = NomeContato,
                TipoPessoa = TipoPessoa,
                CPF = CpfCnpj != null && CpfCnpj.Length <= 14 ? CpfCnpj.DesformatarCPF() : null,
                CNPJ = CpfCnpj != null && CpfCnpj.Length > 14 ? CpfCnpj.DesformatarCNPJ() : null,
                CRECI = CRECI,
                Categoria = new Categoria { Id = IdTipoContato, Nome = NomeTipoContato },
                Empresa = NomeEmpresa,
                Email = Email,
                CEP = CEP.DesformatarCEP(),
                Endereco = Endereco,
                Numero = Numero,
                Complemento = Complemento,
                Bairro = Bairro,
                Telefones = CarregarTelefone(Telefones),
                Obervacoes = Observacao,
                Latitude = Latitude,
                Longitude = Longitude,
                ProjetoId = (Projeto != null ? Projeto.Id : 0),
                Confidencialidade = Confidencialidade,
                UsuarioCriador = new Usuario { Id = usuarioId },
            };

            // The text coordinates are used only when both decimals are null and both strings are
            // filled; the dot becomes a comma and decimal.Parse reads the result with the current
            // culture, throwing FormatException on text it cannot read.
            if (!Latitude.HasValue && !Longitude.HasValue && !Lat.IsNullOrWhiteSpace() && !Long.IsNullOrWhiteSpace())
            {
                contato.Latitude = decimal.Parse(Lat.Replace('.', ','));
                contato.Longitude = decimal.Parse(Long.Replace('.', ','));
            }

            if (CidadeId != null)
            {
                contato.Cidade = new Cidade { Id = CidadeId.Value, Nome = Cidade };
            }
            if (!Estado.IsNullOrWhiteSpace())
            {
                var uf = new UF { Id = Estado };
                // A state without a city still yields a Cidade holding only the UF, so the state
                // reaches the domain even when no city was chosen.
                if (contato.Cidade == null)
                {
                    contato.Cidade = new Cidade { UF = uf };
                }
                else
                {
                    contato.Cidade.UF = uf;
                }
            }

            // Departamento attaches only the department id; Usuarios attaches users only when ids
            // were posted; other levels attach neither.
            if (contato.Confidencialidade == ConfidencialidadeContato.Departamento)
            {
                contato.DepartamentoConfidencialidade = new Departamento { Id = IdDepartamentoConfidencialidade };
            }
            else if (contato.Confidencialidade == ConfidencialidadeContato.Usuarios && UsuariosConfidencialidadeIds.HasItems())
            {
                // Select is deferred, so new Usuario objects are built each time this sequence is
                // enumerated.
                contato.UsuariosConfidencialidade = UsuariosConfidencialidadeIds.Select(id => new Usuario { Id = (int)id });
            }

            return contato;
        }

        /// <summary>
        /// A null input yields an empty list rather than null; each phone keeps its Id, DDD and
        /// type, while its number is unmasked.
        /// </summary>
        private IList<Telefone> CarregarTelefone(IEnumerable<TelefoneDTO> dto)
        {
            if (dto == null)
            {
                return new List<Telefone>();
            }

            var result = new List<Telefone>();
            foreach (var telefoneDTO in dto)
            {
                result.Add(new Telefone()
                {
                    Id = telefoneDTO.Id,
                    DDD = telefoneDTO.DDD,
                    Numero = telefoneDTO.Numero.DesformatarTelefone(),
                    IdTipoTelefone = telefoneDTO.IdTipoTelefone,
                    DescricaoTipoTelefone = telefoneDTO.DescricaoTipoTelefone
                });
            }

            return result;
        }
    }
}
