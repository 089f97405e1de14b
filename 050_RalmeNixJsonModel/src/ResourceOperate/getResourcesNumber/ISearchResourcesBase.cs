using RalmeNix.JsonModel.Public;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace RalmeNix.JsonModel.ResourceOperate.getResourcesNumber
{
    /// <summary>
    /// Search filter for resource queries; most flags are strings.
    /// </summary>
    public interface ISearchResourcesBase
    {
        /// <summary>
        /// 是否只查询我的资源
        /// </summary>
        string myResource { get; set; }
        /// <summary>
        /// 资源类型不传则为全部
        /// </summary>
        ObservableCollection<string> resourceTypeList { get; set; }
        /// <summary>
        /// 是否推荐资源
        /// </summary>
        string isRecommend { get; set; }
        /// <summary>
        /// 章节ID
        /// </summary>
        string chapterId { get; set; }
        /// <summary>
        /// 分享级别
        /// </summary>
        string shareRange { get; set; }
        /// <summary>
        /// 平台添加类型
        /// </summary>
        string visitFlag { get; set; }
        /// <summary>
        /// 关键字
        /// </summary>
        string searchKey { get; set; }
        /// <summary>
        /// 查询条件
        /// </summary>
        List<SearchCondition> searchConditionList { get; set; }
        /// <summary>
        /// 排序方式
        /// </summary>
        List<OrderMethod> orderMethodList { get; set; }
    }
}
