using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Interface;

namespace RalmeNix.JsonModel.ResourceOperate.getRecommend
{
    /// <summary>
    /// 获取相关推荐资源 输入项目
    /// </summary>
    [Portal(ProtalName = "getRecommend")]
    public class GetRecommendReq : IReqBase
    {
        /// <summary>
        /// 栏目ID
        /// </summary>
        public string chapterId { get; set; }

        /// <summary>
        /// 资源ID
        /// </summary>
        public string resourceId { get; set; }

        /// <summary>
        /// 资源类型
        /// </summary>
        public string resourceType { get; set; }
    }
}
