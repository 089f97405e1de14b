/*
 * Models the deleteIntelligenceLearnTest response, which carries only the common server result.
 */
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Enum;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Public;
#region

#endregion

namespace RalmeNix.JsonModel.IntelligenceLearnTest.DeleteIntelligenceLearnTest
{
    /// <summary>
    /// It shares its portal name with DeleteIntelligenceLearnTestReq.
    /// </summary>
    [Portal(ProtalName = "deleteIntelligenceLearnTest")]
    public class DeleteIntelligenceLearnTestResp : IRespBase
    {
        #region 公共属性

        /// <summary>
        ///     接口通用返回结果
        /// </summary>
        public ServerResult serverResult { get; set; }

        #endregion
    }
}
