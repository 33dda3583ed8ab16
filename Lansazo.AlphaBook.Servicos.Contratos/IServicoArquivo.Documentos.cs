/*
 * File-service operations that add attachments and new versions, link a file to a post's version,
 * read file data by name and classification or by post, size files for e-mail, record file
 * e-mails, and delete a file or one version. As a part of the partial IServicoArquivo, these join
 * the other parts' operations in one WCF contract.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using Lansazo.AlphaBook.Dominio;
using Lansazo.AlphaBook.Dominio.DTO;

namespace Lansazo.AlphaBook.Servicos.Contratos
{
    /// <summary>
    /// Anexos, documentos e templates com as suas versões, e o envio deles por e-mail (J36-J40).
    /// </summary>
    public partial interface IServicoArquivo
    {
        [OperationContract]
        void IncluirAnexo(Arquivo arquivo);

        [OperationContract]
        void IncluirVersaoAnexo(Arquivo arquivo);

        [OperationContract]
        void AtualizarVersaoPostagemArquivo(long arquivoId, long postagemId);

        [OperationContract]
        ArquivoDto ObterDadosArquivo(string nome, long classificacaoTaxonomiaId);

        [OperationContract]
        Guid ObterIdStremDeArquivosMigracao(string referencia);

        [OperationContract]
        List<ArquivoDto> ListarArquivosPostagem(long postagemId);

        /// <summary>
        /// Takes a list of search DTOs and returns a single EmailArquivoDto for the whole list.
        /// </summary>
        [OperationContract]
        EmailArquivoDto ObterTamanhoArquivos(List<EmailArquivoPesquisaDto> arquivos);

        [OperationContract]
        void SalvarEmailArquivo(ArquivoEmail arquivoEmail);

        [OperationContract]
        void ExcluirArquivo(ArquivoDto arquivo);

        [OperationContract]
        void ExcluirVersaoArquivo(ArquivoDto arquivo);

        [OperationContract]
        long ObterUltimaVersaoArquivo(long arquivoId);
    }
}
