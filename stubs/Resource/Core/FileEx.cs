// Stand-in for the file helpers of the maker's in-house framework, written from their callers.
namespace Resource.Core
{
    public static class FileEx
    {
        /// <summary>
        /// O tipo MIME da extensão (".jpg"), pela tabela de tipos do ASP.NET.
        /// </summary>
        public static string GetMIMEType(string extensao)
        {
            return System.Web.MimeMapping.GetMimeMapping("arquivo" + extensao);
        }
    }
}
