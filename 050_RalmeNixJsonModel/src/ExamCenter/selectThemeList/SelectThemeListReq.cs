/*
 * Request body for selectThemeList: a list of theme ids plus the user id.
 */
using System.Collections.Generic;
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Interface;
#region

#endregion

namespace RalmeNix.JsonModel.ExamCenter.selectThemeList
{
    /// <summary>
    /// themeIdList can hold several ids in one call; UnselectThemeListReq has exactly the same
    /// shape.
    /// </summary>
    [Portal(ProtalName = "selectThemeList")]
    public class SelectThemeListReq : IReqBase
    {
        #region 公共属性


        /// <summary>
        /// 主题id集合,对应教案选择的主题
        /// </summary>
        public List<string> themeIdList { get; set; }
        /// <summary>
        /// 身份认证-用户Id
        /// </summary>
        public string userId { get; set; }
        #endregion
    }
}
