/*
 * Maps SearchCondition operator names to SQLite operator text and builds IN clauses from value
 * lists. CondtionOperatorToSqlite compares the input with the EnumUtils string form of each
 * OperatorEnum value in turn and returns the matching symbol, or an empty string when none
 * matches. GetInSql quotes each value and joins the values inside an IN list for the given column.
 */
using System;
using System.Collections.Generic;
using RalmeNix.JsonModel.Public;
using MelroRex.LaunchUtils;

namespace RalmeNix.DBCommon.Resource.Condition
{
    internal static class CondtionOperatorUtils
    {
        public static string CondtionOperatorToSqlite(String @operator)
        {
            // Empty input gives an empty string, which ConditionUtils treats as no condition.
            if (string.IsNullOrEmpty(@operator))
            {
                return string.Empty;
            }

            // The comparison uses plain string equality, so it is exact and case-sensitive.
            if (@operator == EnumUtils.EnumToString(SearchCondition.OperatorEnum.Greater))
            {
                return ">";
            }
            else if (@operator == EnumUtils.EnumToString(SearchCondition.OperatorEnum.Less))
            {
                return "<";
            }
            else if (@operator == EnumUtils.EnumToString(SearchCondition.OperatorEnum.Equal))
            {
                return "=";
            }
            else if (@operator == EnumUtils.EnumToString(SearchCondition.OperatorEnum.NotEqual))
            {
                return "<>";
            }
            else if (@operator == EnumUtils.EnumToString(SearchCondition.OperatorEnum.GreaterEqual))
            {
                return ">=";
            }
            else if (@operator == EnumUtils.EnumToString(SearchCondition.OperatorEnum.LessEqual))
            {
                return "<=";
            }
            else if (@operator == EnumUtils.EnumToString(SearchCondition.OperatorEnum.Match))
            {
                // Match maps to the same = as Equal; only FuzzyMatch produces LIKE, and only In
                // produces IN.
                return "=";
            }
            else if (@operator == EnumUtils.EnumToString(SearchCondition.OperatorEnum.FuzzyMatch))
            {
                return "LIKE";
            }
            else if (@operator == EnumUtils.EnumToString(SearchCondition.OperatorEnum.In))
            {
                return "IN";
            }

            return string.Empty;
        }

        /// <summary>
        /// 拼接In语句
        /// </summary>
        /// <param name="fieldName"></param>
        /// <param name="valueList"></param>
        /// <returns></returns>
        public static string GetInSql(string fieldName, List<string> valueList)
        {
            // valueList must be non-null. Each value is wrapped in single quotes and the values
            // are joined by commas with no trailing comma. For example, Extension with swf and
            // zhtml gives Extension IN ( 'swf','zhtml' ), and an empty list gives an IN with
            // nothing between the parentheses.
            string valueList_in = string.Empty;
            for (int i = 0; i < valueList.Count; i++)
            {
                if (i != valueList.Count - 1)
                {
                    valueList_in += string.Format("'{0}',", valueList[i]);
                }
                else
                {
                    valueList_in += string.Format("'{0}'", valueList[i]);
                }
            }

            return String.Format("{0} IN ( {1} )", fieldName, valueList_in);
        }
    }
}
