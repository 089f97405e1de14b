using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Enum;
using RalmeNix.JsonModel.Interface;
#region

#endregion

namespace RalmeNix.JsonModel.IntelligenceLearnTest.DeleteIntelligenceLearnTest
{    [Portal(ProtalName = "deleteIntelligenceLearnTest")]
    public class DeleteIntelligenceLearnTestReq : IReqBase
    {
        #region 公共属性

        /// <summary>
        ///     主题id	有则传
        /// </summary>
        public string themeId { get; set; }

        /// <summary>
        ///     绑定的教材id	有则传
        /// </summary>
        public string bookId { get; set; }

        #endregion
    }}
