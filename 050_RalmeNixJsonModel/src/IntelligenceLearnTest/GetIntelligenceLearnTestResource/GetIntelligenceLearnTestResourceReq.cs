using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Enum;
using RalmeNix.JsonModel.Interface;
#region

#endregion

namespace RalmeNix.JsonModel.IntelligenceLearnTest.GetIntelligenceLearnTestResource
{    [Portal(ProtalName = "getIntelligenceLearnTestResourceList")]
    public class GetIntelligenceLearnTestResourceReq : IReqBase
    {
        #region 公共属性

        /// <summary>
        ///     章节id
        /// </summary>
        public string catalogId { get; set; }

        /// <summary>
        ///     知识点id
        /// </summary>
        public string knowledgeId { get; set; }

        #endregion
    }}
