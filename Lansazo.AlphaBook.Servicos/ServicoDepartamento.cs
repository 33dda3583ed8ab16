using System;
using System.Collections.Generic;
using Dapper;
using Lansazo.AlphaBook.Dominio;
using Lansazo.AlphaBook.Servicos.Contratos;

namespace Lansazo.AlphaBook.Servicos
{
    public class ServicoDepartamento : ServicoBase, IServicoDepartamento
    {
        /// <summary>
        /// Departamentos cujo nome contém o texto dado (vazio: todos), por nome.
        /// </summary>
        public IEnumerable<Departamento> ListarDepartamentos(string nome)
        {
            return Conexao.Query<Departamento>("select id, nome from departamento where nome ilike @filtro order by nome",
                                               new { filtro = "%" + (nome ?? "") + "%" });
        }

        public IEnumerable<Departamento> ListarDepartamentosTaxonomia(long taxonomiaId)
        {
            throw new NotImplementedException();
        }
    }
}
