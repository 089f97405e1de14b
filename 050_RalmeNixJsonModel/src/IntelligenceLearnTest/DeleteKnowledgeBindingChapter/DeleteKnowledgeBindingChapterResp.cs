/*
 * Models the deleteKnowledgeBindingChapter response: a knowledgeId plus the common server result.
 */
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Public;
#region

#endregion

namespace RalmeNix.JsonModel.IntelligenceLearnTest.DeleteKnowledgeBindingChapter
{
    /// <summary>
    /// Unlike DeleteKnowledgeBindingChapterReq, this class has no Portal attribute.
    /// </summary>
    public class DeleteKnowledgeBindingChapterResp : IRespBase
    {
        #region 公共属性

        /// <summary>
        ///     知识点id
        /// </summary>
        public string knowledgeId { get; set; }

        /// <summary>
        ///     接口通用返回结果
        /// </summary>
        public ServerResult serverResult { get; set; }

        #endregion
    }
}
