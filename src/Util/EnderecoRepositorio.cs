/*
 * Queries consultaCEP on an AtendeClienteClient configured by endpoint name "AtendeClientePort"
 * and copies district, city, street and state into an EnderecoDto; any exception yields an empty
 * EnderecoDto.
 */
using Lansazo.AlphaBook.ServicoCepSIGEP;
using Lansazo.AlphaBook.Dominio.DTO;

namespace Lansazo.AlphaBook.Util
{
    public class EnderecoRepositorio
    {
        public EnderecoDto ObterEndereco(string noCep, string noCepComplemento)
        {
            try
            {
                enderecoERP endereco;

                using (var cliente = new AtendeClienteClient("AtendeClientePort"))
                    endereco = cliente.consultaCEP(noCep + noCepComplemento);

                return new EnderecoDto()
                {
                    Bairro = endereco.bairro,
                    Cidade = endereco.cidade,
                    Logradouro = endereco.end,
                    UF = endereco.uf
                };
            }
            catch
            {
                return new EnderecoDto();
            }
        }
    }
}
