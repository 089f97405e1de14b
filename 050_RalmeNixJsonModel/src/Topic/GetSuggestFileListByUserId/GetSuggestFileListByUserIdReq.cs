using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Interface;

namespace RalmeNix.JsonModel.Topic.GetSuggestFileListByUserId
{
    /// <summary>
    /// 根据任务id获取建议作品列表
    /// </summary>
    [Portal(ProtalName = "getSuggestFileListByUserId")]
    public class GetSuggestFileListByUserIdReq : IReqBase
    {
        /// <summary>
        /// 发布id
        /// </summary>
        public string publishId { get; set; }

        /// <summary>
        /// 建议ID
        /// </summary>
        public string suggestId { get; set; }

        /// <summary>
        /// 话题任务ID
        /// </summary>
        public string topicTaskId { get; set; }

        /// <summary>
        /// 用户Id
        /// </summary>
        public string userId { get; set; }
    }
}
