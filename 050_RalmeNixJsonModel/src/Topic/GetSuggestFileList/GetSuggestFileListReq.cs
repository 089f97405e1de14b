using System.Collections.Generic;
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Interface;

namespace RalmeNix.JsonModel.Topic.GetSuggestFileList
{
    /// <summary>
    /// 根据任务id获取建议作品列表
    /// </summary>
    [Portal(ProtalName = "getSuggestFileList")]
    public class GetSuggestFileListReq : IReqBase
    {
        /// <summary>
        /// 发布id
        /// </summary>
        public string publishId { get; set; }

        /// <summary>
        /// 话题任务ID
        /// </summary>
        public string topicTaskId { get; set; }

        /// <summary>
        /// 分组ID列表
        /// </summary>
        public List<string> groupIdList { get; set; }

        /// <summary>
        /// 用户ID列表
        /// </summary>
        public List<string> userIdList { get; set; }

        /// <summary>
        /// 起始记录数
        /// </summary>
        public int start { get; set; }

        /// <summary>
        /// 记录数
        /// </summary>
        public int count { get; set; }
    }
}
