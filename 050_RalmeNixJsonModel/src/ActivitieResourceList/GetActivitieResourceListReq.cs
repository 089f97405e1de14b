/*
 * Request body for the getActivitieResourceList call: book and chapter scope, filter strings and
 * lists, sort order and paging. Its Portal attribute repeats the values on the response type,
 * marking the call as a cached resource query.
 */
using System;
using System.Collections.Generic;
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Enum;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Public;

namespace RalmeNix.JsonModel.ActivitieResourceList
{
    /// <summary>
    /// PortalAttribute.GetCachePropertyName reads this back. IsNeedCache = true overrides the
    /// attribute's default of false.
    /// </summary>
    [Portal(ProtalName = "getActivitieResourceList", IsNeedCache = true, CacheType = CacheType.ResourceCache, OperateType = ResourceOperateType.Query, ResoureType = InterfaceResoureType.Resource)]
    public class GetActivitieResourceListReq : IReqBase
    {
        public string bookId { get; set; }

        public string chapterId { get; set; }

        public string isRecommend { get; set; }

        public string searchKey { get; set; }

        public string shareRange { get; set; }

        public string visitFlag { get; set; }

        public List<String> resourceTypeList { get; set; }

        public List<SearchCondition> searchConditionList { get; set; }

        public List<OrderMethod> orderMethodList { get; set; }

        public Pagination pagination { get; set; }
    }
}
