using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Public;
using RalmeNix.JsonModel.ResourceOperate.getResourceList;
using System.Collections.ObjectModel;

namespace RalmeNix.JsonModel.ResourceOperate.getRecommend
{
    /// <summary>
    /// 获取相关推荐资源 返回结果
    /// </summary>
    [Portal(ProtalName = "getRecommend")]
    public class GetRecommendResp : IRespBase
    {
        /// <summary>
        /// 【相关推荐资源列表】
        /// </summary>
        public ObservableCollection<resource> recommendResourceList { get; set; }

        /// <summary>
        /// 【服务器返回结果】
        /// </summary>
        public ServerResult serverResult { get; set; }
    }

    /// <summary>
    /// 相关推荐资源
    /// </summary>
    public class RecommendResource
    {
        /// <summary>
        /// 评论数量
        /// </summary>
        public string comment { get; set; }

        /// <summary>
        /// 创建者姓名
        /// </summary>
        public string creator { get; set; }

        /// <summary>
        /// 最后修改时间
        /// </summary>
        public string lastUpdateTime { get; set; }

        /// <summary>
        /// 资源名称
        /// </summary>
        public string name { get; set; }

        /// <summary>
        /// 浏览数量
        /// </summary>
        public string referTimes { get; set; }

        /// <summary>
        /// 资源ID
        /// </summary>
        public string resourceId { get; set; }
    }
}
