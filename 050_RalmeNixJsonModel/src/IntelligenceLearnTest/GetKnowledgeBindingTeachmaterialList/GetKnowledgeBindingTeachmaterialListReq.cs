using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Interface;

namespace RalmeNix.JsonModel.IntelligenceLearnTest.GetKnowledgeBindingTeachmaterialList
{
    /// <summary>
    /// 获取云学科已绑定知识体系目录知识点请求包
    /// </summary>
    [Portal(ProtalName = "getKnowledgeBindingTeachmaterialList")]
    public class GetKnowledgeBindingTeachmaterialListReq : IReqBase
    {
        /// <summary>
        /// 教材章节目录id
        /// </summary>
        public string catalogId { get; set; }
    }
}
