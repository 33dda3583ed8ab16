/*
 * Copies one file, found by reference, into storage for one of five record kinds. SaveFile fetches
 * the stream with ObterArquivoSharepoint, reads it fully into bytes, adds a new Guid, name,
 * extension, MD5 hash, table name and user, then chooses a save call by the tabelas value. A
 * missing file makes SaveFile return false. Otherwise it returns SaveResult from the DTO the save
 * service sends back.
 */
using System;
using System.IO;
using Lansazo.AlphaBook.Dominio.DTO;
using Lansazo.AlphaBook.Servicos.Contratos;
using Resource.Services;

namespace Lansazo.AlphaBook.Util
{
    public class SharepointMigrationUtil
    {
        /// <summary>
        /// Values run 0 to 4 in declared order; GetTable and the switch in SaveFile both map each
        /// of them.
        /// </summary>
        public enum tabelas
        {
            usuarios = 0,
            arquivos,
            historicoArquivos,
            linkEmail,
            materialTreinamento
        }

        public bool SaveFile(string referencia, string fileName, string extensao, long idRegistro, tabelas tabela, int idUsuario)
        {
            var stream = ObterArquivoSharepoint(referencia);

            if (stream == null)
            {
                // A blank reference or a failed fetch gives a null stream, so nothing is saved.
                return false;
            }

            var img = new ImageStreamFileMigracaoDto();
            img.ImagemId = Guid.NewGuid();
            img.ImagemOriginalNome = fileName;
            img.ImagemExtensao = extensao;
            // The using disposes the stream right after it is read, and the whole file stays in
            // memory as ArquivoBytes.
            using (stream)
                img.ArquivoBytes = stream.ToBytes();
            // The hash is computed over the complete byte array before it is sent.
            img.Hash = SharepointMigrationCriptoUtil.GetHashMd5(img.ArquivoBytes);
            img.Tabela = GetTable(tabela);
            img.IdUsuario = idUsuario;

            // Each case sends the DTO to the service call for that record kind and replaces img
            // with the DTO returned.
            switch (tabela)
            {
                case tabelas.arquivos:
                    img = SaveImageSqlArquivo(img, idRegistro);
                    break;
                case tabelas.usuarios:
                    img = SaveImageSqlUsuario(img, idRegistro);
                    break;
                case tabelas.historicoArquivos:
                    img = SaveImageSqlHistoricoArquivo(img, idRegistro);
                    break;
                case tabelas.linkEmail:
                    img = SaveImageSqlLinkEmail(img, idRegistro);
                    break;
                case tabelas.materialTreinamento:
                    img = SaveImageSqlMaterialTreinamento(img, idRegistro);
                    break;
            }

            // The result comes from the DTO returned by the save service, not from the local copy
            // built above.
            return img.SaveResult;

        }

        public Stream ObterArquivoSharepoint(string referencia)
        {
            Stream result = null;

            try
            {
                // A blank reference skips the service call, so null is returned.
                if (!referencia.IsNullOrWhiteSpace())
                {
                    using (var client = new Client<IServicoArquivo>())
                        result = client.Proxy.ObterArquivo(referencia);
                }

                return result;

            }
            catch (Exception)
            {
                // Any failure of the service call is turned into null, which SaveFile reports as
                // false.
                return null;
            }
        }

        private ImageStreamFileMigracaoDto SaveImageSqlArquivo(ImageStreamFileMigracaoDto imgStream,long idRegistro)
        {
            // Each save helper opens its own client inside a using, so the proxy lives for exactly
            // one call.
            using (var client = new Client<IServicoArquivo>())
                imgStream = client.Proxy.SalvarArquivosStreamMigracao(imgStream, idRegistro);

            return imgStream;
        }

        private ImageStreamFileMigracaoDto SaveImageSqlUsuario(ImageStreamFileMigracaoDto imgStream, long idUsuario)
        {
            using (var client = new Client<IServicoArquivo>())
                imgStream = client.Proxy.SalvarImagemUsuarioStreamMigracao(imgStream, idUsuario);

            return imgStream;
        }
        
        private ImageStreamFileMigracaoDto SaveImageSqlHistoricoArquivo(ImageStreamFileMigracaoDto imgStream, long idRegistro)
        {
            using (var client = new Client<IServicoDocumento>())
                imgStream = client.Proxy.SalvarHistoricoArquivoStreamMigracao(imgStream, idRegistro);

            return imgStream;
        }
        
        private ImageStreamFileMigracaoDto SaveImageSqlLinkEmail(ImageStreamFileMigracaoDto imgStream, long idRegistro)
        {
            using (var client = new Client<IServicoEmail>())
                imgStream = client.Proxy.SalvarImagemLinkEmailMigracao(imgStream, idRegistro);

            return imgStream;
        }
        
        private ImageStreamFileMigracaoDto SaveImageSqlMaterialTreinamento(ImageStreamFileMigracaoDto imgStream, long idRegistro)
        {
            using (var client = new Client<IServicoDocumento>())
                imgStream = client.Proxy.SalvarImagemMaterialTreinamentoMigracao(imgStream, idRegistro);

            return imgStream;
        }

        /// <summary>
        /// Maps an enum value to its table name; a value not listed returns "".
        /// </summary>
        private string GetTable(tabelas table)
        {
            string result = "";
            switch (table)
            {
                case tabelas.arquivos:
                    result = "TB_Arquivos";
                    break;
                case tabelas.usuarios:
                    result = "TB_Usuario";
                    break;
                case tabelas.historicoArquivos:
                    result = "TB_HistoricoArquivo";
                    break;
                case tabelas.materialTreinamento:
                    result = "TB_MaterialTreinamento";
                    break;
                case tabelas.linkEmail:
                    result = "TB_LinkEmail";
                    break;
            }
            return result;
        }
    }
}
