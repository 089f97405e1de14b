using System;
using System.Collections.Generic;
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Public;
using RalmeNix.JsonModel.Topic.GetTopicSuggestList;
using RalmeNix.LaunchMVVM.Model;

namespace RalmeNix.JsonModel.Topic.GetSuggestFileList
{
    /// <summary>
    /// 根据任务id获取建议作品列表
    /// </summary>
    [Portal(ProtalName = "getSuggestFileList")]
    public class GetSuggestFileListResp : IRespBase
    {
        /// <summary>
        /// 发布id
        /// </summary>
        public string publishId { get; set; }

        /// <summary>
        /// 作品总数
        /// </summary>
        public int totalNum { get; set; }

        /// <summary>
        /// 作品列表
        /// </summary>
        public List<SuggestFile> suggestFileList { get; set; }

        /// <summary>
        /// 服务结果
        /// </summary>
        public ServerResult serverResult { get; set; }
    }

    /// <summary>
    /// 建议回复信息
    /// </summary>
    [Serializable]
    public class SuggestFile : ModelBase
    {
        /// <summary>
        /// 用户ID 
        /// </summary>
        public string creatorId { get; set; }

        /// <summary>
        /// 用户姓名
        /// </summary>
        public string creatorName { get; set; }

        /// <summary>
        /// 附件信息
        /// </summary>
        public List<FileExt> fileExtList { get; set; }
    }
}
