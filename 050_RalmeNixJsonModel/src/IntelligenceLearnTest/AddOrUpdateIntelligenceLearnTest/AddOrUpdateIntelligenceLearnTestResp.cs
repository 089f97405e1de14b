/*
 * Models the addOrUpdateIntelligenceLearnTest response: a themeId plus the common server result.
 */
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Public;
using Newtonsoft.Json;
#region

#endregion

namespace RalmeNix.JsonModel.IntelligenceLearnTest.AddOrUpdateIntelligenceLearnTest
{
    /// <summary>
    /// The request sends a bookId and chapters, and the response returns a themeId rather than the
    /// bookId.
    /// </summary>
    [Portal(ProtalName = "addOrUpdateIntelligenceLearnTest")]
    public class AddOrUpdateIntelligenceLearnTestResp : IRespBase
    {
        #region 公共属性

        /// <summary>
        ///     主题id
        /// </summary>
        public string themeId { get; set; }

        /// <summary>
        ///     接口通用返回结果
        /// </summary>
        public ServerResult serverResult { get; set; }

        #endregion
    }
}
