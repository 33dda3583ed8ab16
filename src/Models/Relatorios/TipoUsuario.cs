/*
 * Three user kinds, numbered explicitly from one to three.
 */
namespace Lansazo.AlphaBook.Models.Relatorios
{
    public enum TipoUsuario
    {
        Central = 1,
        Pai = 2,
        Filho = 3
    }
}
