using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Interface;
#region

#endregion

namespace RalmeNix.JsonModel.IntelligenceLearnTest.AddKnowledgeBindingChapter
{    [Portal(ProtalName = "addKnowledgeBindingChapter")]
    public class AddKnowledgeBindingChapterReq : IReqBase
    {
        #region 公共属性


        /// <summary>
        /// 关联章节信息参数结构
        /// </summary>
        public IntelligenceLearnTestCatalog catalogInfo { get; set; }
        #endregion
    }}
