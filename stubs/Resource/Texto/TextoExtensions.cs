// Stand-in for the string extensions of the maker's in-house framework, written from their
// callers, which reach them through System.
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
