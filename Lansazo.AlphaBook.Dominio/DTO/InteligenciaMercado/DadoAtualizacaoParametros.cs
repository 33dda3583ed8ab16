/*
 * Date of the last parameter update, which may be absent, and the user's name.
 */
using System;

namespace Lansazo.AlphaBook.Dominio.DTO.InteligenciaMercado
{
    public class DadoAtualizacaoParametros
    {
        public DateTime? DataAtualizacao { get; set; }
        public string NomeUsuario { get; set; }
    }
}
