using System.Collections.Generic;
using Lansazo.AlphaBook.Dominio.Localizacao;

namespace Lansazo.AlphaBook.Dominio.DTO
{
    /// <summary>
    /// Dados gerais do usuário: os do cadastro, os telefones do contato associado a ele e a cidade
    /// base (Cidade é o id; UF, a sigla; CidadeAutocomplete e UFDropDown, os textos da tela).
    /// </summary>
    public class DadosGeraisUsuarioDto
    {
        public int Id { get; set; }
        public string Nome { get; set; }
        public string Sobrenome { get; set; }
        public string Email { get; set; }
        public string Cargo { get; set; }
        public string Departamento { get; set; }
        public long? ContatoId { get; set; }
        public string NomeContato { get; set; }
        public string TelefoneComercial { get; set; }
        public string TelefoneCelular { get; set; }
        public int Cidade { get; set; }
        public string UF { get; set; }
        public string CidadeAutocomplete { get; set; }
        public string UFDropDown { get; set; }
        public IEnumerable<UF> UFs { get; set; }
    }
}
