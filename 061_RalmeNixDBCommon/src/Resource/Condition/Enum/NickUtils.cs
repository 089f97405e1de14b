/*
 * Lets ConditionKeyEnum members carry one or more Nick attributes and resolves a search field name
 * to the member whose nick matches it. NickToEnum scans each member's NickAttribute list by
 * reflection and returns the first match, falling back to ConditionKeyEnum.None.
 */
using System;

namespace RalmeNix.DBCommon.Resource.Condition.Enum
{
    /// <summary>
    /// 自定义元数据，所有的属性都在一个Enum中，进行数据的Nick(昵称)转枚举。
    /// </summary>
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public sealed class NickAttribute : Attribute
    {
        // 为了遵循最佳实践(Best practice),类型为readonly
        private readonly string _nick;

        /// <summary>
        /// 属性昵称(查询条件)
        /// </summary>
        public string Nick
        {
            get { return _nick; }
        }

        /// <param name="nick">属性昵称</param>
        public NickAttribute(string nick)
        {
            // The nick is stored as given, and later matching against it is exact.
            _nick = nick;
        }
    }

    /// <summary>
    /// 属性昵称工具
    /// </summary>
    internal static class NickUtils
    {
        /// <summary>
        /// 根据字符串取得昵称，将昵称转换为枚举值。
        /// </summary>
        /// <param name="value">属性昵称</param>
        /// <returns>Enum的值</returns>
        public static ConditionKeyEnum NickToEnum(this string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                // A null or empty name throws instead of returning None, but a whitespace-only
                // name passes this check.
                throw new ArgumentException("value");
            }

            // 遍历 
            foreach (object enumValue in System.Enum.GetValues(typeof(ConditionKeyEnum)))
            {
                // 遍历 Attributes 
                foreach (NickAttribute attribute in typeof(ConditionKeyEnum).GetField(enumValue.ToString()).GetCustomAttributes(typeof(NickAttribute),false))
                {
                    // Only the input is trimmed, so " title " matches a nick of title, but a nick
                    // with surrounding spaces never matches. Members are checked in Enum.GetValues
                    // order, so when two members share a nick the earlier one wins.
                    if (attribute.Nick == value.Trim())
                    {
                        return (ConditionKeyEnum)enumValue;
                    }
                }
            }

            // 都没有找到
            return ConditionKeyEnum.None;
        }
    }
}
