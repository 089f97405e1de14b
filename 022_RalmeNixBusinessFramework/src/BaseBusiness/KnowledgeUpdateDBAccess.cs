/*
 * Passes the per-portal knowledge update time to KnowledgeUpdateAccess, both for saving it and for
 * reading back the last stored value.
 */
using RalmeNix.DBCommon.Knowledge;

namespace RalmeNix.BusinessFramework.BaseBusiness
{
    internal class KnowledgeUpdateDBAccess
    {
        internal void SaveKnowledgeUpdateTime(string portal, string updateTime)
        {
            new KnowledgeUpdateAccess().SaveUptateTime(portal, updateTime);
        }

        internal string GetLastKnowledgeUpdaeTime(string portal)
        {
            return new KnowledgeUpdateAccess().GetLastKnowledgeUpdaeTime(portal);
        }
    }
}
