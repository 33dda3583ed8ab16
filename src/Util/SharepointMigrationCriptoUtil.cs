using System.Security.Cryptography;

namespace Lansazo.AlphaBook.Util
{
    public static class SharepointMigrationCriptoUtil
    {
        /// <summary>
        /// O hash MD5 do conteúdo, em hexadecimal minúsculo.
        /// </summary>
        public static string GetHashMd5(byte[] conteudo)
        {
            using (var md5 = MD5.Create())
            {
                var hash = md5.ComputeHash(conteudo);
                return System.BitConverter.ToString(hash).Replace("-", "").ToLowerInvariant();
            }
        }
    }
}
