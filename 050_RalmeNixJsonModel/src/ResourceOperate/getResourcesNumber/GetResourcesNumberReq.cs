/*
 * Request for per-type resource counts in the resource center. It filters by chapter, share range,
 * search key, visit flag and the condition and order lists. It implements ISearchResourcesBase
 * rather than IReqBase and has no pagination field.
 */
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Enum;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Public;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace RalmeNix.JsonModel.ResourceOperate.getResourcesNumber
{
    /// <summary>
    /// IsNeedCache is true with CacheType.SearchList. This is the only request in these files that
    /// sets IsNeedCache, and unlike GetPreResourceReq it keeps resource types in an
    /// ObservableCollection.
    /// </summary>
    [Portal(ProtalName = "getResourcesNumber",IsNeedCache=true,CacheType=CacheType.SearchList,Module=ModuleEnum.ResourceCenter)]
    public class GetResourcesNumberReq : ISearchResourcesBase
    {
        /// <summary>
        /// 我的资源
        /// </summary>
        public string myResource { get; set; }

        /// <summary>
        /// 资源类型
        /// </summary>
        public ObservableCollection<String> resourceTypeList { get; set; }

        /// <summary>
        /// 精品条件
        /// </summary>
        public string isRecommend { get; set; }

        /// <summary>
        /// 栏目ID
        /// </summary>
        public string chapterId { get; set; }

        /// <summary>
        /// 内容分类
        /// </summary>
        public string shareRange { get; set; }

        /// <summary>
        /// 浏览标记
        /// </summary>
        public string visitFlag { get; set; }

        /// <summary>
        /// 搜索关键字
        /// </summary>
        public string searchKey { get; set; }

        /// <summary>
        /// 条件列表
        /// </summary>
        public List<SearchCondition> searchConditionList { get; set; }

        /// <summary>
        /// 排序规则
        /// </summary>
        public List<OrderMethod> orderMethodList { get; set; }
    }
}
