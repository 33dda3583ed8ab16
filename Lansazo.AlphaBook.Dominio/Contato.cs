/*
 * Models a contact and can render it as vCard 3.0 text. ExportarParaOutlook builds the card one
 * property at a time through Linha, which drops blank values and escapes them by default through
 * Escapar. The structured properties N and ADR are escaped piece by piece beforehand and passed
 * with escaping off, so their ';' separators stay literal.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Lansazo.AlphaBook.Dominio.Localizacao;

namespace Lansazo.AlphaBook.Dominio
{
    /// <summary>
    /// Contato (corretor, proprietário...) de uma categoria, com telefones, endereço e a
    /// confidencialidade dos seus dados.
    /// </summary>
    public class Contato
    {
        public long Id { get; set; }
        public string Nome { get; set; }
        public TipoPessoa TipoPessoa { get; set; }
        public string CPF { get; set; }
        public string CNPJ { get; set; }
        public string CRECI { get; set; }
        public Categoria Categoria { get; set; }
        public string Empresa { get; set; }
        public string Email { get; set; }
        public string CEP { get; set; }
        public string Endereco { get; set; }
        public long? Numero { get; set; }
        public string Complemento { get; set; }
        public string Bairro { get; set; }
        public Cidade Cidade { get; set; }
        public IList<Telefone> Telefones { get; set; }
        public string Obervacoes { get; set; }
        public decimal? Latitude { get; set; }
        public decimal? Longitude { get; set; }
        public long ProjetoId { get; set; }
        public ConfidencialidadeContato Confidencialidade { get; set; }
        public Departamento DepartamentoConfidencialidade { get; set; }
        public IEnumerable<Usuario> UsuariosConfidencialidade { get; set; }
        public Usuario UsuarioCriador { get; set; }

        /// <summary>
        /// O contato como vCard 3.0 (o formato que o Outlook importa). Sem os dados confidenciais
        /// (podeVerDadosConfidenciais falso), só o nome, a empresa e a categoria.
        /// </summary>
        public string ExportarParaOutlook(bool podeVerDadosConfidenciais)
        {
            var cartao = new StringBuilder();
            // BEGIN, VERSION and END are fixed tokens and are written unescaped.
            Linha(cartao, "BEGIN", "VCARD", false);
            Linha(cartao, "VERSION", "3.0", false);
            // N has five ';'-separated slots, and only the first one gets the whole name. A null
            // Nome still yields ';;;;', so this line is always written.
            Linha(cartao, "N", Escapar(Nome) + ";;;;", false);
            Linha(cartao, "FN", Nome);
            Linha(cartao, "ORG", Empresa);
            Linha(cartao, "CATEGORIES", Categoria == null ? null : Categoria.Nome);

            if (podeVerDadosConfidenciais)
            {
                // A null phone list is treated as empty.
                foreach (var telefone in Telefones ?? Enumerable.Empty<Telefone>())
                {
                    // Only the Celular type maps to CELL; every other phone type is exported as
                    // WORK.
                    var tipo = telefone.IdTipoTelefone == (int)TipoTelefone.Celular ? "CELL" : "WORK";
                    // With DDD "11" and Numero "1234-5678" this gives "(11) 1234-5678"; without a
                    // DDD, only the bare number.
                    var numero = string.IsNullOrEmpty(telefone.DDD) ? telefone.Numero : "(" + telefone.DDD + ") " + telefone.Numero;
                    Linha(cartao, "TEL;TYPE=" + tipo + ",VOICE", numero);
                }

                Linha(cartao, "EMAIL;TYPE=INTERNET", Email);

                // Written when there is a street or a city; a CEP, number or neighbourhood alone
                // does not produce an ADR line.
                if (!string.IsNullOrEmpty(Endereco) || Cidade != null)
                {
                    // Empty parts are skipped: Endereco "Rua A", Numero 10 and a null Bairro give
                    // "Rua A, 10", which Escapar later turns into "Rua A\, 10".
                    var rua = string.Join(", ", new[] { Endereco, Numero.HasValue ? Numero.ToString() : null, Bairro }.Where(p => !string.IsNullOrEmpty(p)));
                    // Caixa postal; complemento; rua, número e bairro; cidade; estado; CEP; país.
                    var partes = new[]
                    {
                        "", Complemento, rua, Cidade == null ? null : Cidade.Nome,
                        Cidade == null || Cidade.UF == null ? null : Cidade.UF.Id, CEP, "Brasil"
                    };
                    // Each of the seven parts is escaped on its own and then joined with a literal
                    // ';', so the slots stay separate. Null parts become empty slots.
                    Linha(cartao, "ADR;TYPE=WORK", string.Join(";", partes.Select(Escapar)), false);
                }

                Linha(cartao, "NOTE", Obervacoes);
            }

            Linha(cartao, "END", "VCARD", false);
            return cartao.ToString();
        }

        /// <summary>
        /// Escreve "nome:valor" terminada em CRLF; valores vazios não entram.
        /// </summary>
        private static void Linha(StringBuilder cartao, string nome, string valor, bool escapar = true)
        {
            // Whitespace-only values are dropped as well, so an empty field leaves no bare "NAME:"
            // line.
            if (!string.IsNullOrWhiteSpace(valor))
                cartao.Append(nome).Append(':').Append(escapar ? Escapar(valor) : valor).Append("\r\n");
        }

        private static string Escapar(string valor)
        {
            // The backslash is doubled first, so the backslashes added for ';', ',' and line
            // breaks are not doubled again. CRLF is replaced before LF, so a Windows break becomes
            // one "\n", not two. A null value becomes empty.
            return (valor ?? "").Replace("\\", "\\\\").Replace(";", "\\;").Replace(",", "\\,").Replace("\r\n", "\\n").Replace("\n", "\\n");
        }
    }
}
