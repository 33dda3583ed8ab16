// Stand-in for the string conversion extensions of the maker's in-house framework
// (Resource.Web.Helper), written from their callers.
namespace Resource.Web.Helper
{
    public static class StringExtensions
    {
        /// <summary>
        /// O inteiro que o texto representa; texto vazio ou que não é inteiro dá 0.
        /// </summary>
        public static int ToInt(this string valor)
        {
            int numero;
            return int.TryParse(valor, out numero) ? numero : 0;
        }
    }
}
