using System;
using System.Collections.Generic;

namespace RalmeNix.JsonModel.Topic.PublishSuggest
{
    using RalmeNix.JsonModel.Attributes;
    using RalmeNix.JsonModel.Interface;
    using RalmeNix.JsonModel.Public;
    using RalmeNix.JsonModel.Public.Enum;
    using RalmeNix.LaunchMVVM;
    using RalmeNix.LaunchMVVM.Model;
    using RalmeNix.LaunchMVVM.ViewModel;
    using MelroRex.LaunchUtils;

    /// <summary>
    /// 发布建议类
    /// </summary>
    [Portal(ProtalName = "publishSuggest")]
    public class PublishSuggestReq : IReqBase
    {
        /// <summary>
        /// 建议
        /// </summary>
        public Suggest Suggest { get; set; }
    }


    /// <summary>
    /// 建议类
    /// </summary>
    public class Suggest
    {
        /// <summary>
        /// 发布Id
        /// </summary>
        public string publishId { get; set; }

        /// <summary>
        /// 环节Id
        /// </summary>
        public String topicTaskId { get; set; }

        /// <summary>
        /// 小组Id列表
        /// </summary>
        public List<String> groupIdList { get; set; }

        /// <summary>
        /// 作者Id 要作为证书验证
        /// </summary>
        public String creatorId { get; set; }

        /// <summary>
        /// 没有内容不能发布 PAD端校验不应该为空
        /// </summary>
        public String content { get; set; }

        /// <summary>
        /// 资源列表
        /// </summary>
        public List<GetTopicSuggestList.FileExt> fileList { set; get; }
    }

}
