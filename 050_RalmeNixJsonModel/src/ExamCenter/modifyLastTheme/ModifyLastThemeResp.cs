/*
 * Models the modifyLastTheme response, which carries only the common server result.
 */
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Public;
#region

#endregion

namespace RalmeNix.JsonModel.ExamCenter.modifyLastTheme
{
    /// <summary>
    /// Unlike the neighbouring response classes, this one has no Portal attribute.
    /// </summary>
    public class ModifyLastThemeResp : IRespBase
    {
        #region 公共属性

        /// <summary>
        ///     接口通用返回结果
        /// </summary>
        public ServerResult serverResult { get; set; }

        #endregion
    }
}
