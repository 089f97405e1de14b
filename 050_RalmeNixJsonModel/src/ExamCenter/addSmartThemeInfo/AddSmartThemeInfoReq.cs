/*
 * Request body for addSmartThemeInfo, carrying the new theme's fields as plain strings.
 */
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Interface;
using Microsoft.Win32;
#region

#endregion

namespace RalmeNix.JsonModel.ExamCenter.addSmartThemeInfo
{    [Portal(ProtalName = "addSmartThemeInfo")]
    public class AddSmartThemeInfoReq : IReqBase
    {
        #region 公共属性


        public string themeName { get; set; }
        public string description { get; set; }
        public string schoolSection { get; set; }
        public string shareRange { get; set; }
        public string subjectId { get; set; }
        public string gradeId { get; set; }
        public string termId { get; set; }
        public string logoPath { get; set; }
        /// <summary>
        /// Unlike ModifySmartThemeInfoReq, it sends no themeId, themeType, status, creator or
        /// orgId; the new themeId comes back in AddSmartThemeInfoResp.
        /// </summary>
        public string parentThemeId { get; set; }
        #endregion
    }}
