/*
 * Feeds the migration of stored files in id windows through the base helpers ListarPorIndex and
 * GravarArquivoMigracao. It covers two kinds of rows, file history rows and training material
 * rows. After a file is stored, the matching row gets its arquivo_stream_id through an update
 * keyed by idRegistro.
 */
using System.Collections.Generic;
using Lansazo.AlphaBook.Dominio.DTO;

namespace Lansazo.AlphaBook.Servicos
{
    /// <summary>
    /// Migração da biblioteca de documentos para o banco (J43): as versões dos arquivos e o
    /// material de treinamento (cuja referência é o nome na biblioteca MaterialTreinamento).
    /// </summary>
    public partial class ServicoDocumento
    {
        /// <summary>
        /// The window is taken over HistoricoId, the history row id.
        /// </summary>
        public IEnumerable<HistoricoArquivoDto> ListarArquivosPorIndexMigracao(int inicial, int final)
        {
            return ListarPorIndex<HistoricoArquivoDto>(
                @"select h.id as HistoricoId, h.arquivo_id as IdArquivo, h.nome_arquivo as NomeArquivo, h.referencia,
                         h.arquivo_stream_id as IdStream, h.tamanho, h.data_criacao as DataCriacao
                    from historico_arquivo h", "HistoricoId", inicial, final);
        }

        public IEnumerable<MaterialTreinamentoDto> ListarMaterialTreinamentoPorIndexMigracao(int inicial, int final)
        {
            // Referencia is built as "/" + BibliotecaMaterial + "/" + the stored reference.
            return ListarPorIndex<MaterialTreinamentoDto>(
                @"select m.id, m.nome_arquivo as NomeOriginal, '/" + ServicoArquivo.BibliotecaMaterial + @"/' || m.referencia as Referencia,
                         m.arquivo_stream_id as IdStream
                    from material_treinamento m", "id", inicial, final);
        }

        public ImageStreamFileMigracaoDto SalvarHistoricoArquivoStreamMigracao(ImageStreamFileMigracaoDto imagem, long idRegistro)
        {
            return GravarArquivoMigracao(imagem, "update historico_arquivo set arquivo_stream_id = @id where id = @idRegistro", idRegistro);
        }

        /// <summary>
        /// Same as for history rows, but on material_treinamento.
        /// </summary>
        public ImageStreamFileMigracaoDto SalvarImagemMaterialTreinamentoMigracao(ImageStreamFileMigracaoDto imagem, long idRegistro)
        {
            return GravarArquivoMigracao(imagem, "update material_treinamento set arquivo_stream_id = @id where id = @idRegistro", idRegistro);
        }
    }
}
