/*
 * Runs a paged user search through the user service, filtering by user, department, profile,
 * active flag and term. With no model it returns an empty list.
 */
using System.Collections.Generic;
using Lansazo.AlphaBook.Dominio.DTO;
using Resource.Services;
using Lansazo.AlphaBook.Servicos.Contratos;

namespace Lansazo.AlphaBook.Models.Admin
{
    public class PesquisaUsuarioModel : BaseModelPesquisa
    {
        public long? usuarioId { get; set; }
        public long? departamentoId { get; set; }        
        public long? perfilId { get; set; }
        public bool? ativo { get; set; }
        public string termo { get; set; }

        public static IEnumerable<UsuarioDto> CriarModel(PesquisaUsuarioModel model = null)
        {
            if (model == null) { return new List<UsuarioDto>(); }

            IEnumerable<UsuarioDto> usuarios;

            using (var client = new Client<IServicoUsuario>())
            {
                // perfilId is sent as the cargoId filter. The page size is fixed at 5, whatever
                // tamanhoPagina the base model holds.
                usuarios = client.Proxy.ListarUsuarios(usuarioId: model.usuarioId, departamentoId: model.departamentoId,
                    cargoId: model.perfilId, ativo: model.ativo, termo: model.termo, ordenacao: model.ordenacao, tipo: model.tipo, pagina: model.pagina, tamanhoPagina: 5);
            }

            return usuarios;
        }
    }
}
