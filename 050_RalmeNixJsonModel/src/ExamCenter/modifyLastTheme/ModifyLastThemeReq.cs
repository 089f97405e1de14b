using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Interface;
#region

#endregion

namespace RalmeNix.JsonModel.ExamCenter.modifyLastTheme
{    [Portal(ProtalName = "modifyLastTheme")]
    public class ModifyLastThemeReq : IReqBase
    {
        #region 公共属性


        /// <summary>
        /// 用于当用户点击关闭窗后面的变色的部分，会调用该接口，传主题id
        /// </summary>
        public string themeId { get; set; }
        /// <summary>
        /// 用户id
        /// </summary>
        public string userId { get; set; }
        #endregion
    }}
