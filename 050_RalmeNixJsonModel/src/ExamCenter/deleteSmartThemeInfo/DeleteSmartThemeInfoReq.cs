using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Interface;
#region

#endregion

namespace RalmeNix.JsonModel.ExamCenter.deleteSmartThemeInfo
{    [Portal(ProtalName = "deleteSmartThemeInfo")]
    public class DeleteSmartThemeInfoReq : IReqBase
    {
        #region 公共属性


        /// <summary>
        /// 主题ID
        /// </summary>
        public string themeId { get; set; }
        #endregion
    }}
