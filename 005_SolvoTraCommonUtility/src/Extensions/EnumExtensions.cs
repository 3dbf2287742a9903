/*
 * Returns the text of a DescriptionAttribute on an enum member, or the member's ToString text when
 * it has none.
 */
using System;
using System.ComponentModel;

namespace SolvoTra.Common.Utility.Extensions
{
    public static class EnumExtensions
    {
        public static string GetEnumDescription(this Enum enumValue)
        {
            // Reflection finds the member by its ToString name. A combined flags value or an
            // undefined number has no matching field, so GetField yields null and the plain
            // ToString text is returned. Only the first attribute is used.
            DescriptionAttribute[] attributes = (DescriptionAttribute[])enumValue.GetType().GetField(enumValue.ToString())?.GetCustomAttributes(typeof(DescriptionAttribute), false);
            if (attributes == null || attributes.Length == 0)
            {
                return enumValue.ToString();
            }
            return attributes[0].Description;
        }
    }
}
