using System.Globalization;
using System.Linq;
using System.Text;

namespace Lansazo.AlphaBook.Dominio
{
    /// <summary>
    /// Textos como a tela os recebe (CPF, CNPJ, CEP, telefone) guardados só com os dígitos.
    /// </summary>
    public static class FormatacaoExtensions
    {
        public static string DesformatarCPF(this string cpf)
        {
            return SomenteDigitos(cpf);
        }

        public static string DesformatarCNPJ(this string cnpj)
        {
            return SomenteDigitos(cnpj);
        }

        public static string DesformatarCEP(this string cep)
        {
            return SomenteDigitos(cep);
        }

        public static string DesformatarTelefone(this string telefone)
        {
            return SomenteDigitos(telefone);
        }

        /// <summary>
        /// O texto sem acentos (para nomes de arquivo).
        /// </summary>
        public static string FormatarAcentuacao(this string texto)
        {
            if (texto == null)
                return null;

            return new string(texto.Normalize(NormalizationForm.FormD)
                                   .Where(c => CharUnicodeInfo.GetUnicodeCategory(c) != UnicodeCategory.NonSpacingMark).ToArray())
                .Normalize(NormalizationForm.FormC);
        }

        /// <summary>
        /// Só os dígitos do texto; nulo ou sem dígitos dá null.
        /// </summary>
        private static string SomenteDigitos(string texto)
        {
            var digitos = new string((texto ?? "").Where(char.IsDigit).ToArray());
            return digitos.Length == 0 ? null : digitos;
        }
    }
}
