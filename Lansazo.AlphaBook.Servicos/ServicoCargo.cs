/*
 * Lists every position with its department, ordered by position name; Dapper multi-mapping splits
 * each row at the second id column and sets the department on its position.
 */
using System.Collections.Generic;
using Dapper;
using Lansazo.AlphaBook.Dominio;
using Lansazo.AlphaBook.Servicos.Contratos;

namespace Lansazo.AlphaBook.Servicos
{
    public class ServicoCargo : ServicoBase, IServicoCargo
    {
        public IEnumerable<Cargo> ListarTodosCargos()
        {
            return Conexao.Query<Cargo, Departamento, Cargo>(
                "select c.id, c.nome, d.id, d.nome from cargo c join departamento d on d.id = c.departamento_id order by c.nome",
                (cargo, departamento) => { cargo.Departamento = departamento; return cargo; });
        }
    }
}
