using System;
using System.Reflection;

namespace MelroRex.LaunchUtils
{
    public static class EnumUtils
    {
        /// <summary>
        /// The member's EnumDescription text; a member without one gives its name.
        /// </summary>
        public static string EnumToString(this Enum value)
        {
            FieldInfo field = value.GetType().GetField(value.ToString());
            var description = field == null ? null : (EnumDescriptionAttribute)Attribute.GetCustomAttribute(field, typeof(EnumDescriptionAttribute));
            return description == null ? value.ToString() : description.Description;
        }
    }
}
