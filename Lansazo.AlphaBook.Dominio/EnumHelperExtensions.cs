using System;
using System.ComponentModel;

namespace Lansazo.AlphaBook.Dominio
{
    /// <summary>
    /// Conversão de um valor para outro tipo e a descrição ([Description]) de um valor de enumeração.
    /// </summary>
    public static class EnumHelperExtensions
    {
        public static T To<T>(this object valor)
        {
            return (T)valor;
        }

        /// <summary>
        /// O texto do atributo Description do valor; sem ele, o nome do valor.
        /// </summary>
        public static string GetDescription(this Enum valor)
        {
            var campo = valor.GetType().GetField(valor.ToString());
            var descricao = campo == null ? null : (DescriptionAttribute)Attribute.GetCustomAttribute(campo, typeof(DescriptionAttribute));
            return descricao == null ? valor.ToString() : descricao.Description;
        }
    }
}
