/*
 * Response for getThemeList carrying flat Theme records and the ServerResult. themeInformationList
 * never reads as null, because its getter creates an empty list on demand.
 */
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Enum;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Public;
using System.Collections.Generic;

namespace RalmeNix.JsonModel.ResourceOperate.getThemeList
{
    [Portal(ProtalName = "getThemeList", Module = ModuleEnum.ResourceCenter)]
    public class GetThemeListResp : IRespBase
    {
        private List<Theme> _themeInformationList;
        public List<Theme> themeInformationList
        {
            get 
            {
                // Creates and stores an empty list when the field is unset or null was assigned,
                // so callers can iterate or add without a null check. A reply lacking the field
                // reads as zero themes.
                return this._themeInformationList ?? (this._themeInformationList = new List<Theme>());
            }
            set
            {
                this._themeInformationList = value;
            }
        }

        public ServerResult serverResult
        {
            get;
            set;
        }
    }

    #region 内部类
    /// <summary>
    /// Every field, flags and timestamps included, is kept as a raw string. This Theme is a
    /// separate type from the one in getThemeTree.
    /// </summary>
    public class Theme
    {
        public string themeType { get; set; }
        public string isAllowEdit { get; set; }
        public string shareRange { get; set; }
        public string isLeaf { get; set; }
        public string subjectId { get; set; }
        public string createTime { get; set; }
        public string themeName { get; set; }
        public string downloadstatus { get; set; }
        public string schoolSection { get; set; }
        public string parentThemeId { get; set; }
        public string lastUpdateTime { get; set; }
        public string themeId { get; set; }
        public string logoPath { get; set; }
    }
    #endregion
}
