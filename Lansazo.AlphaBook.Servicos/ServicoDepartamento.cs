/*
 * Reads departments with one parameterized query per method: a name search, the departments linked
 * to one taxonomy through taxonomia_departamento, and a single department by id. Only id and name
 * are loaded.
 */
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
            // Null becomes an empty text, so the pattern is %% and matches every named department.
            // The text is not trimmed, and % or _ typed into it act as ilike wildcards.
            return Conexao.Query<Departamento>("select id, nome from departamento where nome ilike @filtro order by nome",
                                               new { filtro = "%" + (nome ?? "") + "%" });
        }

        /// <summary>
        /// Departamentos ligados à taxonomia, por nome.
        /// </summary>
        public IEnumerable<Departamento> ListarDepartamentosTaxonomia(long taxonomiaId)
        {
            return Conexao.Query<Departamento>(
                @"select d.id, d.nome from departamento d
                    join taxonomia_departamento td on td.departamento_id = d.id
                   where td.taxonomia_id = @taxonomiaId
                   order by d.nome", new { taxonomiaId });
        }

        public Departamento Obter(long id)
        {
            // Null when no department has that id.
            return Conexao.QuerySingleOrDefault<Departamento>("select id, nome from departamento where id = @id", new { id });
        }
    }
}
