/*
 * Models the getTopicSuggestNum response, with the same Portal settings as its request,
 * IsFilterJsonLog included. It holds an int num, a student list and the ServerResult.
 */
using System.Collections.Generic;

namespace RalmeNix.JsonModel.Topic.GetTopicSuggestNum
{
    using RalmeNix.JsonModel.Attributes;
    using RalmeNix.JsonModel.Interface;
    using RalmeNix.JsonModel.Public;
    using RalmeNix.JsonModel.Public.Enum;
    using RalmeNix.LaunchMVVM;
    using RalmeNix.LaunchMVVM.ViewModel;
    using MelroRex.LaunchUtils;

    /// <summary>
    /// 获取建议扩展信息响应
    /// </summary>
    [Portal(ProtalName = "getTopicSuggestNum", IsFilterJsonLog = true)]
    public class GetTopicSuggestNumResp : IRespBase
    {
        /// <summary>
        /// 建议总数
        /// </summary>
        public int num { set; get; }

        /// <summary>
        /// Uses studentInfo from the GetClassStudents namespace, not the Topic.studentInfo declared
        /// in TopicInfo.cs.
        /// </summary>
        public List<GetClassStudents.studentInfo> noAnswerUserList { set; get; }

        public ServerResult serverResult { set; get; }
    }
}
