/*
 * Request for getTeachingResource in the ResourceCenter module. It picks resources under a
 * first-level chapter and a list of resource types, then narrows them with a source filter
 * (myResource), a keyword, search conditions, ordering and paging.
 */
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Enum;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Public;
using System.Collections.Generic;

namespace RalmeNix.JsonModel.ResourceOperate.getTeachingResource
{
    /// <summary>
    /// myResource is a single string code, one of the four values listed on it, not a list, so each
    /// request filters on one source.
    /// </summary>
    [Portal(ProtalName = "getTeachingResource", Module = ModuleEnum.ResourceCenter)]
    public class GetTeachingResourceReq : IReqBase
    {
        /// <summary>
        /// 章ID（一级章）
        /// </summary>
        public string chapterId { get; set; }

        /// <summary>
        /// 资源类型列表
        /// </summary>
        public List<string> resourceTypeList { get; set; }

        #region 由ContentCategory的常用类转移过来的部分实体

        /// <summary>
        /// 资源属性，筛选条件        
        /// 0：系统资源，1：扫描资源，2：在线学习空间，3：外部自身资源
        /// </summary>
        public string myResource { get; set; }

        /// <summary>
        /// 查询关键词
        /// </summary>
        public string searchKey { get; set; }

        /// <summary>
        /// 查询的结果条件
        /// </summary>
        public List<SearchCondition> searchConditionList { get; set; }

        /// <summary>
        /// 排序方式
        /// </summary>
        public List<OrderMethod> orderMethodList { get; set; }

        /// <summary>
        /// 分页信息
        /// </summary>
        public Pagination pagination { get; set; }

        #endregion
    }
}
