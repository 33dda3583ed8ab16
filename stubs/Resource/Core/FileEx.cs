// Stand-in for the file helpers of the maker's in-house framework (Resource.Core), written from
// their callers: the MIME type of a file by its extension, as the download actions send it.
namespace Resource.Core
{
    public static class FileEx
    {
        /// <summary>
        /// O tipo MIME da extensão (com o ponto), pela tabela do ASP.NET; desconhecida,
        /// application/octet-stream.
        /// </summary>
        public static string GetMIMEType(string extensao)
        {
            return System.Web.MimeMapping.GetMimeMapping("arquivo" + extensao);
        }
    }
}
