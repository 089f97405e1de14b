/*
 * Request body for unselectThemeList: a list of theme ids plus the user id.
 */
using System.Collections.Generic;
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Interface;
#region

#endregion

namespace RalmeNix.JsonModel.ExamCenter.unselectThemeList
{
    /// <summary>
    /// It mirrors SelectThemeListReq field for field, so a list built for one call can be reused
    /// for the other.
    /// </summary>
    [Portal(ProtalName = "unselectThemeList")]
    public class UnselectThemeListReq : IReqBase
    {
        #region 公共属性


        /// <summary>
        /// 主题id集
        /// </summary>
        public List<string> themeIdList { get; set; }
        /// <summary>
        /// 身份认证-用户Id
        /// </summary>
        public string userId { get; set; }
        #endregion
    }
}
