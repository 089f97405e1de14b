using System;
using System.Collections.Generic;

namespace RalmeNix.JsonModel.Topic.GetTopicSuggestList
{
    using RalmeNix.JsonModel.Attributes;
    using RalmeNix.JsonModel.Interface;
    using RalmeNix.JsonModel.Public;
    using RalmeNix.JsonModel.Public.Enum;

    /// <summary>
    /// 获取课题建议列表请求
    /// </summary>
    [Portal(ProtalName = "getTopicSuggestList")]
    public class GetTopicSuggestListReq : IReqBase
    {
        /// <summary>
        /// 发布课题Id
        /// </summary>
        public string publishId { get; set; }

        /// <summary>
        /// 环节Id
        /// </summary>
        public String topicTaskId { get; set; }

        /// <summary>
        /// 要查找的小组Id
        /// </summary>
        public List<String> groupIdList { get; set; }

        /// <summary>
        /// 建议创建者Id
        /// </summary>
        public List<String> userIdList { get; set; }

        /// <summary>
        /// 范围开始 开始行数
        /// 1 ： 从第一条建议开始
        /// </summary>
        public int start { get; set; }

        /// <summary>
        /// 要获取建议的行数
        /// 传递0：不限
        /// </summary>
        public int count { get; set; }
    }
}
