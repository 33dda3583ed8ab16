// Stand-in for the string and stream extensions of the maker's in-house framework, written from
// their callers. The callers reach them without a using of their own, through System and System.IO.
namespace System
{
    public static class TextoExtensions
    {
        public static bool IsNullOrWhiteSpace(this string valor)
        {
            return string.IsNullOrWhiteSpace(valor);
        }
    }
}

namespace System.IO
{
    public static class StreamExtensions
    {
        /// <summary>
        /// O conteúdo do stream, da posição atual ao fim.
        /// </summary>
        public static byte[] ToBytes(this Stream stream)
        {
            using (var memoria = new MemoryStream())
            {
                stream.CopyTo(memoria);
                return memoria.ToArray();
            }
        }
    }
}
