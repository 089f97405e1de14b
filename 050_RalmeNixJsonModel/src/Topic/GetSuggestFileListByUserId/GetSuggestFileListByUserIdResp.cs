using System.Collections.Generic;
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Public;
using RalmeNix.JsonModel.Topic.GetTopicSuggestList;

namespace RalmeNix.JsonModel.Topic.GetSuggestFileListByUserId
{
    /// <summary>
    /// 根据任务id获取建议作品列表
    /// </summary>
    [Portal(ProtalName = "getSuggestFileListByUserId")]
    public class GetSuggestFileListByUserIdResp : IRespBase
    {
        /// <summary>
        /// 识题目的状态
        /// </summary>
        public string status { get; set; }

        /// <summary>
        /// 是否允许
        /// </summary>
        public string isAllowEval { get; set; }

        /// <summary>
        /// 分组识题目附件信息
        /// </summary>
        public List<FileExt> fileExtList { get; set; }

        /// <summary>
        /// 服务结果
        /// </summary>
        public ServerResult serverResult { get; set; }
    }
}
