/*
 * Extension method that returns the text of an enum value's first DescriptionAttribute, or the
 * value's name when its field declares none.
 */
using System;
using System.Linq;
using System.Reflection;
using System.ComponentModel;

namespace AlmeRa
{
    public static class EnumHelper
    {
        public static string GetEnumDescription(this Enum value)
        {
            var enumType = value.GetType();

            FieldInfo field = enumType.GetField(value.ToString());

            // get the attribute list from field

            var attributes = (DescriptionAttribute[])field.GetCustomAttributes(typeof(DescriptionAttribute), false);

            // Only the first attribute counts, and only those declared directly on the field.
            if (attributes != null && attributes.Length > 0)
            {
                return attributes[0].Description;
            }
            return value.ToString();

           
        }
    }
}
