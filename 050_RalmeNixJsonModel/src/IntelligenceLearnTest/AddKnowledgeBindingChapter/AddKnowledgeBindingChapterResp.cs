/*
 * Models the addKnowledgeBindingChapter response: a catalogId plus the common server result.
 */
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Public;
#region

#endregion

namespace RalmeNix.JsonModel.IntelligenceLearnTest.AddKnowledgeBindingChapter
{
    /// <summary>
    /// The request sends a whole IntelligenceLearnTestCatalog, but only its catalogId comes back
    /// here.
    /// </summary>
    [Portal(ProtalName = "addKnowledgeBindingChapter")]
    public class AddKnowledgeBindingChapterResp : IRespBase
    {
        #region 公共属性

        /// <summary>
        ///     关联章节id
        /// </summary>
        public string catalogId { get; set; }

        /// <summary>
        ///     接口通用返回结果
        /// </summary>
        public ServerResult serverResult { get; set; }

        #endregion
    }
}
