/*
 * Converts one SearchCondition into a WHERE fragment of the form " AND key op value" for a SQLite
 * query. It combines the operator mapping from CondtionOperatorUtils with the key mapping from
 * ConditionKeyUtils. A missing part, an unknown operator or an unmapped key yields an empty
 * string, so the result can be appended without checking it first.
 */
using System;
using RalmeNix.DBCommon.Resource.Condition.Enum;
using RalmeNix.JsonModel.Public;

namespace RalmeNix.DBCommon.Resource.Condition
{
    internal static class ConditionUtils
    {
        /// <summary>
        /// 查询条件转化为 SQL语句
        /// </summary>
        /// <param name="condition">搜索条件</param>
        /// <param name="searchType">搜索什么资源</param>
        public static string GetQueryCondition(SearchCondition condition, SearchResourceType searchType)
        {
            // Condition, value, key and operator must all be non-empty. This check also keeps
            // NickToEnum from throwing on an empty key.
            if (null == condition || string.IsNullOrEmpty(condition.value) || string.IsNullOrEmpty(condition.key) || string.IsNullOrEmpty(condition.@operator))
            {
                return string.Empty;
            }

            string operatorForDB = CondtionOperatorUtils.CondtionOperatorToSqlite(condition.@operator);
            if (!string.IsNullOrEmpty(operatorForDB))
            {
                string keyName = ConditionKeyUtils.GetConditionKey(condition.key, searchType);
                if (!string.IsNullOrEmpty(keyName))
                {
                    string conditionValue = string.Empty;
                    // Single quotes are doubled so the value stays one SQL literal; for example,
                    // it's becomes 'it''s'.
                    string safeValue = condition.value.Replace("'", "''");
                    if (operatorForDB == "IN")
                    {
                        // IN splits the value on commas without trimming. For example, a,b gives
                        // ('a','b'), while a, b gives ('a',' b').
                        string[] items = safeValue.Split(',');
                        for (int i = 0; i < items.Length; i++)
                        {
                            if (i != items.Length - 1)
                            {
                                conditionValue += string.Format("'{0}',", items[i]);
                            }
                            else
                            {
                                conditionValue += string.Format("'{0}'", items[i]);
                            }
                        }

                        conditionValue = string.Format("({0})", conditionValue);
                    }
                    else if (operatorForDB == "LIKE")
                    {
                        // LIKE wraps the value in % on both sides for a contains match, so abc
                        // becomes '%abc%'.
                        conditionValue = string.Format("'%{0}%'", safeValue);
                    }
                    else
                    {
                        conditionValue = string.Format("'{0}'", safeValue);
                    }

                    // The leading AND means the fragment only fits after an existing WHERE
                    // condition.
                    return string.Format(" AND {0} {1} {2}", keyName, operatorForDB, conditionValue);
                }
            }

            return string.Empty;
        }
    }
}
