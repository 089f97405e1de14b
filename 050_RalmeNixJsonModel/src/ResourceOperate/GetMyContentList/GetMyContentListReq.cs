using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Enum;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Public;
using System.Collections.Generic;

namespace RalmeNix.JsonModel.ResourceOperate.GetMyContentList
{
    /// <summary>
    /// 按栏目ID查询内容资源列表 输入 【教案 课件 视频 音频 通卷 单卷 学案 网页 图片 动漫 FLASH】
    /// </summary>
    [Portal(ProtalName = "getMyContentList")]
    public class GetMyContentListReq:IReqBase
    {
        /// <summary>
        /// 栏目类型
        /// </summary>
        public string catalogType { get; set; }
        
        /// <summary>
        /// 【班级ID】
        /// </summary>
        public string classId { get; set; }
        
        /// <summary>
        /// 【当前栏目ID】
        /// </summary>
        public string currentCatalogId { get; set; }
        
        /// <summary>
        /// 是否个人资源
        /// </summary>
        public string myResource { get; set; }
        
        /// <summary>
        /// 只取当前用户自己的资源ID
        /// </summary>
        public string onlyGetMyOwn { get; set; }
        
        /// <summary>
        /// 条件列表
        /// </summary>
        public List<SearchCondition> searchConditionList { get; set; }
        
        /// <summary>
        /// 排序方式
        /// </summary>
        public List<OrderMethod> orderMethodList { get; set; }
        
        /// <summary>
        /// 【分页信息】
        /// </summary>
        public Pagination pagination { get; set; }
        
        /// <summary>
        /// 【输入过滤条件】
        /// </summary>
        public string title { get; set; }
    }
}
