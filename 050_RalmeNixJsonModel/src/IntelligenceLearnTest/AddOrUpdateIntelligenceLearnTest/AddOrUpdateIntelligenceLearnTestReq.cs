/*
 * Request body for addOrUpdateIntelligenceLearnTest. It wraps one IntelligenceLearnTestInfo, which
 * pairs a bound bookId with a list of IntelligenceLearnTestCatalog chapters.
 */
using System.Collections.Generic;
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Enum;
using RalmeNix.JsonModel.Interface;
using RalmeNix.LaunchMVVM.Model;
#region

#endregion

namespace RalmeNix.JsonModel.IntelligenceLearnTest.AddOrUpdateIntelligenceLearnTest
{    [Portal(ProtalName = "addOrUpdateIntelligenceLearnTest")]
    public class AddOrUpdateIntelligenceLearnTestReq : IReqBase
    {
        #region 公共属性

        /// <summary>
        ///     智能学测菜单树参数结构
        /// </summary>
        public IntelligenceLearnTestInfo intelligenceLearnTest { get; set; }

        #endregion
    }

    #region


    #endregion

    /// <summary>
    /// Plain data with no change notification; both fields are left as assigned by the caller.
    /// </summary>
    public class IntelligenceLearnTestInfo
    {
        #region 公共属性


        /// <summary>
        /// 添加智能学测绑定教材
        /// </summary>
        public string bookId { get; set; }
        /// <summary>
        /// 章节列表
        /// </summary>
        public List<IntelligenceLearnTestCatalog> catalogList { get; set; }
        #endregion

        /// <summary>
        /// The constructor does nothing, so catalogList stays null until a list is assigned and
        /// must be set before adding chapters.
        /// </summary>
        public IntelligenceLearnTestInfo()
        {
            
        }
    }
}
