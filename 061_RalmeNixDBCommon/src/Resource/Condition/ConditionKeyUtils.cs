/*
 * Turns a search field nickname into its condition-key string through NickUtils and EnumUtils. For
 * book searches it returns an empty string for the share-range key, which ConditionUtils treats as
 * no condition.
 */
using RalmeNix.DBCommon.Resource.Condition.Enum;
using MelroRex.LaunchUtils;

namespace RalmeNix.DBCommon.Resource.Condition
{
    internal static class ConditionKeyUtils
    {
        public static string GetConditionKey(string fieldName, SearchResourceType searchResourceType)
        {
            // NickToEnum throws ArgumentException for a null or empty fieldName.
            string condtion = EnumUtils.EnumToString(NickUtils.NickToEnum(fieldName));

            if (SearchResourceType.Book == searchResourceType && condtion == EnumUtils.EnumToString(ConditionKeyEnum.ShareRange))
            {
                // 电子书 不包含shareRange字段
                condtion = string.Empty;
            }

            return condtion;
        }
    }
}
