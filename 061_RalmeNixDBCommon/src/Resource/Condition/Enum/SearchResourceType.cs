/*
 * Names the four kinds of resource that a search can target.
 */
using System;

namespace RalmeNix.DBCommon.Resource.Condition.Enum
{
    /// <summary>
    /// 目前查询的资源类型
    /// </summary>
    enum SearchResourceType{
        PrepareLog,
        Book,
        Resource,
        Question

    }
}
