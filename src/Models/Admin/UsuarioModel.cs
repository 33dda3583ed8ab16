/*
 * Builds the user admin models. Both methods load departments and profiles (cargos). For an
 * existing user, CriarModelEdicao also loads the user and the candidate coordinators: the
 * superiors for that department and cargo, minus the user's subordinates. A new user starts empty
 * with the given domain.
 */
using Lansazo.AlphaBook.Dominio;
using Lansazo.AlphaBook.Dominio.DTO;
using System.Collections.Generic;
using System.Linq;

using Lansazo.AlphaBook.Servicos.Contratos;
using Resource.Services;

namespace Lansazo.AlphaBook.Models.Admin
{
    public class UsuarioModel
    {
        public UsuarioDto Usuario { get; set; }
        public IEnumerable<Departamento> Departamentos { get; set; }
        public IEnumerable<Cargo> Perfis { get; set; }
        /// <summary>
        /// Filled only when editing an existing user, and null otherwise.
        /// </summary>
        public IEnumerable<UsuarioDto> Coordernadores { get; set; }
        

        public UsuarioModel CriarModel()
        {
            var model = new UsuarioModel();

            using (var client = new Client<IServicoDepartamento>())
            {
                model.Departamentos = client.Proxy.ListarDepartamentos("");
            }

            using (var client = new Client<IServicoCargo>())
            {
                model.Perfis = client.Proxy.ListarTodosCargos();
            }

            return model;
        }

        public UsuarioModel CriarModelEdicao(long? usuarioId, long usuarioLogadoId, string dominio)
        {
            var model = new UsuarioModel();

            using (var client = new Client<IServicoDepartamento>())
            {
                model.Departamentos = client.Proxy.ListarDepartamentos("");
            }

            using (var client = new Client<IServicoCargo>())
            {
                model.Perfis = client.Proxy.ListarTodosCargos();
            }

            if (usuarioId.HasValue)
            {
                using (var client = new Client<IServicoUsuario>())
                {
                    // Asks for page 1 at 5 per page with only the user id as a filter, then takes
                    // the first item. First throws if no user matches.
                    model.Usuario = client.Proxy.ListarUsuarios(usuarioId: usuarioId, departamentoId: null, cargoId: null,
                        ativo: null, termo: null, ordenacao: null, tipo: null, pagina: 1, tamanhoPagina: 5).First();
                        
                    // Ids of the user's subordinates in their department. They are excluded from
                    // the superiors so no subordinate is offered as a coordinator.
                    var filhos = client.Proxy.ListarUsuariosFilhos(model.Usuario.Id, model.Usuario.DepartamentoId).Select(x => x.Id);
                    model.Coordernadores = client.Proxy.ListarSuperiores(model.Usuario.DepartamentoId, model.Usuario.IdCargo)
                                                .Where(x => !x.Id.In(filhos));

                    // When users edit their own record, they are also removed from their own list
                    // of candidate superiors.
                    if (usuarioId == usuarioLogadoId)
                    {
                        //se o usuario logado for o coordernado do departamento, deve ser removido...
                        model.Coordernadores = model.Coordernadores.Where(x => x.Id != usuarioLogadoId);
                    }

                    // Records the current superior and department before the form edits them, so
                    // the submitted model carries both the old and the new values.
                    model.Usuario.IdUsuarioSuperiorAnterior = model.Usuario.IdUsuarioSuperior;
                    model.Usuario.Dominio = model.Usuario.Dominio;
                    model.Usuario.DepartamentoAnteriorId = model.Usuario.DepartamentoId;
                }
            }
            else
            {
                model.Usuario = new UsuarioDto();
                // The domain argument is used only for new users; an existing user keeps the
                // Dominio loaded from the service.
                model.Usuario.Dominio = dominio;
            }

            return model;
        }
    }
}
