using System;
using System.Reflection;

namespace MelroRex.LaunchUtils
{
    /// <summary>
    /// Turns enum members into the texts their attributes give (<see cref="EnumDescriptionAttribute"/>,
    /// <see cref="EnglishEnumDescriptionAttribute"/>, <see cref="EnumDisplayAttribute"/>) and back.
    /// A member without the attribute stands for its own name.
    /// </summary>
    public static class EnumUtils
    {
        public static string EnumToString(this Enum value)
        {
            if (value == null)
            {
                return string.Empty;
            }
            var attribute = Attribute<EnumDescriptionAttribute>(value);
            return attribute != null ? attribute.Description : value.ToString();
        }

        public static string EnumToEnglishString(this Enum value)
        {
            if (value == null)
            {
                return string.Empty;
            }
            var attribute = Attribute<EnglishEnumDescriptionAttribute>(value);
            return attribute != null ? attribute.Description : value.ToString();
        }

        public static string DisplayToString(this Enum value)
        {
            if (value == null)
            {
                return string.Empty;
            }
            var attribute = Attribute<EnumDisplayAttribute>(value);
            return attribute != null ? attribute.Display : value.ToString();
        }

        /// <summary>The member whose description (else name) is the text; the enum's default when none is.</summary>
        public static T StringToEnum<T>(this string text) where T : struct
        {
            T value = default(T);
            StringToEnum(text, ref value);
            return value;
        }

        /// <summary>Sets the member whose description (else name) is the text; false, leaving it as it was, when none is.</summary>
        public static bool StringToEnum<T>(string text, ref T value) where T : struct
        {
            return TryFind(text, false, ref value);
        }

        /// <summary>The member whose English description (else name) is the text; the enum's default when none is.</summary>
        public static T EnglishStringToEnum<T>(this string text) where T : struct
        {
            T value = default(T);
            TryFind(text, true, ref value);
            return value;
        }

        /// <summary>The member's number.</summary>
        public static int GetNumberByEnum<T>(this T value) where T : struct
        {
            return Convert.ToInt32(value);
        }

        /// <summary>The member named or numbered by the text (as <see cref="Enum.ToString()"/> writes it).</summary>
        public static T GetEnumbyNumber<T>(this string text) where T : struct
        {
            return (T)Enum.Parse(typeof(T), text, true);
        }

        /// <summary>The member's first (declared) name: where several names share a number, ToString may give any of them.</summary>
        public static string DeclaredName(this Enum value)
        {
            foreach (var field in value.GetType().GetFields(BindingFlags.Public | BindingFlags.Static))
            {
                if (field.GetValue(null).Equals(value))
                {
                    return field.Name;
                }
            }
            return value.ToString();
        }

        /// <summary>The member's <see cref="EnumNeedDownloadAttribute"/>; false without one.</summary>
        public static bool IsNeedDownload(this Enum value)
        {
            var attribute = value == null ? null : Attribute<EnumNeedDownloadAttribute>(value);
            return attribute != null && attribute.NeedDownload;
        }

        /// <summary>The member's <see cref="EnumNeedQueryDetailsAttribute"/>; false without one.</summary>
        public static bool IsNeedQueryDetails(this Enum value)
        {
            var attribute = value == null ? null : Attribute<EnumNeedQueryDetailsAttribute>(value);
            return attribute != null && attribute.NeedQueryDetails;
        }

        private static bool TryFind<T>(string text, bool english, ref T value) where T : struct
        {
            if (text == null || !typeof(T).IsEnum)
            {
                return false;
            }
            foreach (var field in typeof(T).GetFields(BindingFlags.Public | BindingFlags.Static))
            {
                string description = null;
                if (english)
                {
                    var attribute = field.GetCustomAttribute<EnglishEnumDescriptionAttribute>();
                    description = attribute == null ? null : attribute.Description;
                }
                else
                {
                    var attribute = field.GetCustomAttribute<EnumDescriptionAttribute>();
                    description = attribute == null ? null : attribute.Description;
                }
                if (description == text)
                {
                    value = (T)field.GetValue(null);
                    return true;
                }
            }
            foreach (var field in typeof(T).GetFields(BindingFlags.Public | BindingFlags.Static))
            {
                if (string.Equals(field.Name, text, StringComparison.OrdinalIgnoreCase))
                {
                    value = (T)field.GetValue(null);
                    return true;
                }
            }
            return false;
        }

        /// <summary>The attribute of the member, found on any name the member's number has (a name that
        /// means a declared member shares its number and its attributes).</summary>
        private static TAttribute Attribute<TAttribute>(Enum value) where TAttribute : Attribute
        {
            foreach (var field in value.GetType().GetFields(BindingFlags.Public | BindingFlags.Static))
            {
                var attribute = field.GetCustomAttribute<TAttribute>();
                if (attribute != null && field.GetValue(null).Equals(value))
                {
                    return attribute;
                }
            }
            return null;
        }
    }
}
