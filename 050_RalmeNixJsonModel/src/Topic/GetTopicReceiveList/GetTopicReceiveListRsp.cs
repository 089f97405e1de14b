using System.Collections.Generic;
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Public;

namespace RalmeNix.JsonModel.Topic.GetTopicReceiveList
{
    /// <summary>
    /// 获取话题接收信息结果
    /// </summary>
    [Portal(ProtalName = "getTopicReceiveList")]
    public class GetTopicReceiveListRsp : IRespBase
    {
        /// <summary>
        /// 接收列表
        /// </summary>
        public List<messageReport> receiveList { get; set; }

        /// <summary>
        /// 接收失败列表
        /// </summary>
        public List<messageReport> receiveFailedList { get; set; }
        
        /// <summary>
        /// 服务结果
        /// </summary>
        public ServerResult serverResult { get; set; }
    }
}
