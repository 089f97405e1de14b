using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Interface;
#region

#endregion

namespace RalmeNix.JsonModel.ExamCenter.getSelectedThemes
{    [Portal(ProtalName = "getSelectedThemes")]
    public class GetSelectedThemesReq : IReqBase
    {
        #region 公共属性


        /// <summary>
        /// 身份认证-用户Id
        /// </summary>
        public string userId { get; set; }
        #endregion
    }}
