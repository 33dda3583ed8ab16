/*
 * The ServiceContract attribute here covers every part of the partial IServicoArquivo, making one
 * WCF contract. This part adds paged training-material search, save and delete, and reading a
 * stored file by Guid.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using Lansazo.AlphaBook.Dominio;
using Lansazo.AlphaBook.Dominio.DTO;

namespace Lansazo.AlphaBook.Servicos.Contratos
{
    [ServiceContract]
    public partial interface IServicoArquivo
    {
        [OperationContract]
        IEnumerable<MaterialTreinamento> PesquisarMaterial(int ordenacao, int tipo, int pagina);

        [OperationContract]
        void SalvarMaterial(MaterialTreinamento material);

        [OperationContract]
        void ExcluirMaterial(int id);

        [OperationContract]
        ImageStreamFileMigracaoDto ObterArquivosStreamMigracao(Guid idArquivo);
    }
}
