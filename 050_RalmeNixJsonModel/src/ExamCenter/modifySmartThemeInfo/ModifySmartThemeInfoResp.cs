/*
 * Models the modifySmartThemeInfo response, which carries only the common server result.
 */
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Public;
#region

#endregion

namespace RalmeNix.JsonModel.ExamCenter.modifySmartThemeInfo
{
    /// <summary>
    /// It shares its portal name with ModifySmartThemeInfoReq.
    /// </summary>
    [Portal(ProtalName = "modifySmartThemeInfo")]
    public class ModifySmartThemeInfoResp : IRespBase
    {
        #region 公共属性

        /// <summary>
        ///     接口通用返回结果
        /// </summary>
        public ServerResult serverResult { get; set; }

        #endregion
    }
}
