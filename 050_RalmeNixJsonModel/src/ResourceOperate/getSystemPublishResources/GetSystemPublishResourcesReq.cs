/*
 * Request for getSystemPublishResources that selects published items by messageId and publish
 * type, with paging, ordering and search conditions from the shared Public types. Its attribute
 * sets IsNeedCache to false while naming the SearchList cache type.
 */
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Enum;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Public;
using System.Collections.Generic;

namespace RalmeNix.JsonModel.ResourceOperate.getSystemPublishResources
{
    /// <summary>
    /// 获取发布内容
    /// </summary>
    [Portal(ProtalName = "getSystemPublishResources", Module = ModuleEnum.Default, IsNeedCache = false,CacheType= CacheType.SearchList)]
    public class GetSystemPublishResourcesReq : IReqBase
    {
        /// <summary>
        /// 消息ID
        /// </summary>
        public string messageId
        {
            get;
            set;
        }

        /// <summary>
        /// 发布类型
        /// </summary>
        public string type
        {
            get;
            set;
        }

        /// <summary>
        /// 分页
        /// </summary>
        public Pagination pagination
        {
            // pagination, orderMethodList and searchConditionList have no defaults and stay null
            // unless the caller sets them.
            get;
            set;
        }     

        /// <summary>
        /// 排序方式
        /// </summary>
        public List<OrderMethod> orderMethodList { get; set; }
        /// <summary>
        /// 查询条件列表
        /// </summary>
        public List<SearchCondition> searchConditionList { get; set; }
    }
}
