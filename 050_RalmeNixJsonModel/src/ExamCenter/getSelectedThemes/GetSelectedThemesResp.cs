/*
 * Models the getSelectedThemes response. It reuses the Theme node from GetThemePaperHierarchy, so
 * selected themes carry the same bindable fields and alias properties.
 */
using System.Collections.Generic;
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.ExamCenter.GetThemePaperHierarchy;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Public;
#region

#endregion

namespace RalmeNix.JsonModel.ExamCenter.getSelectedThemes
{
    /// <summary>
    /// As in GetThemePaperHierarchyResp, totalNum is a string, so parse it before counting.
    /// </summary>
    [Portal(ProtalName = "getSelectedThemes")]
    public class GetSelectedThemesResp : IRespBase
    {
        #region 公共属性
        /// <summary>
        ///     接口通用返回结果
        /// </summary>
        public ServerResult serverResult { get; set; }
        /// <summary>
        ///     主题层级结构列表
        /// </summary>
        public List<Theme> ThemePaperHierarchyList { get; set; }
        /// <summary>
        /// 总数量
        /// </summary>
        public string totalNum { get; set; }

        #endregion
    }
}
