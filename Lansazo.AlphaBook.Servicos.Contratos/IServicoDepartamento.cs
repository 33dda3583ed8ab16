/*
 * WCF contract for departments: list by name (empty by default), list by taxonomy id, or read one
 * by id.
 */
using System.Collections.Generic;
using System.ServiceModel;
using Lansazo.AlphaBook.Dominio;
using Lansazo.AlphaBook.Dominio.DTO;

namespace Lansazo.AlphaBook.Servicos.Contratos
{
    [ServiceContract]
    public interface IServicoDepartamento
    {
        [OperationContract]
        IEnumerable<Departamento> ListarDepartamentos(string nome = "");

        [OperationContract]
        IEnumerable<Departamento> ListarDepartamentosTaxonomia(long taxonomiaId);

        [OperationContract]
        Departamento Obter(long id);
    }
}
