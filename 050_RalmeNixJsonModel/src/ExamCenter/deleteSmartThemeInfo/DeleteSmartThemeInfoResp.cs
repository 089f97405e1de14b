/*
 * Models the deleteSmartThemeInfo response, which carries only the common server result.
 */
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Public;
#region

#endregion

namespace RalmeNix.JsonModel.ExamCenter.deleteSmartThemeInfo
{
    /// <summary>
    /// It shares its portal name with DeleteSmartThemeInfoReq, which sends a single themeId.
    /// </summary>
    [Portal(ProtalName = "deleteSmartThemeInfo")]
    public class DeleteSmartThemeInfoResp : IRespBase
    {
        #region 公共属性

        /// <summary>
        ///     接口通用返回结果
        /// </summary>
        public ServerResult serverResult { get; set; }

        #endregion
    }
}
