using System.Collections.Generic;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Public;

namespace RalmeNix.JsonModel.IntelligenceLearnTest.GetKnowledgeBindingTeachmaterialList
{
    /// <summary>
    /// 获取云学科已绑定知识体系目录知识点响应包
    /// </summary>
    public class GetKnowledgeBindingTeachmaterialListResp : IRespBase
    {
        /// <summary>
        /// 已绑定知识点列表
        /// </summary>
        public List<BindedKnowledge> knowledgeList { get; set; }

        /// <summary>
        /// 响应体序列
        /// </summary>
        public ServerResult serverResult { get; set; }
    }
    /// <summary>
    /// 已绑定的知识点信息
    /// </summary>
    public class BindedKnowledge
    {
        /// <summary>
        /// 教材章节目录ID
        /// 多个用','分开
        /// </summary>
        public string catalogId { get; set; }

        /// <summary>
        /// 知识点ID
        /// 多个用','分开
        /// </summary>
        public string knowledgeId { get; set; }

        /// <summary>
        /// 知识点名称
        /// 多个用','分开
        /// </summary>
        public string name { get; set; }

        /// <summary>
        /// 知识点绑定状态
        /// 1：已绑定， 2：已包含，3：已解绑
        /// 多个用','分开
        /// </summary>
        public string status { get; set; }
    }
}
