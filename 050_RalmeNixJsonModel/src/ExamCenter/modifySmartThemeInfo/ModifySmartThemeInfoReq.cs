using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Interface;
#region

#endregion

namespace RalmeNix.JsonModel.ExamCenter.modifySmartThemeInfo
{    [Portal(ProtalName = "modifySmartThemeInfo")]
    public class ModifySmartThemeInfoReq : IReqBase
    {
        #region 公共属性


        /// <summary>
        /// 主题类型 11-作业库  12-试卷库
        /// </summary>
        public string themeType { get; set; }
        /// <summary>
        /// 状态 0-未启用 1-启用中
        /// </summary>
        public string status { get; set; }
        /// <summary>
        /// 创建者
        /// </summary>
        public string creator { get; set; }
        /// <summary>
        /// 机构id
        /// </summary>
        public string orgId { get; set; }
        /// <summary>
        /// 父主题ID
        /// </summary>
        public string parentThemeId { get; set; }
        /// <summary>
        /// 主题ID
        /// </summary>
        public string themeId { get; set; }
        /// <summary>
        /// 主题名称
        /// </summary>
        public string themeName { get; set; }
        /// <summary>
        /// 描述
        /// </summary>
        public string description { get; set; }
        /// <summary>
        /// 学段
        /// </summary>
        public string schoolSection { get; set; }
        /// <summary>
        /// 学科
        /// </summary>
        public string subjectId { get; set; }
        /// <summary>
        /// 年级Id 1-7x1-7上 2-7x1-7下...13-9x3-9下
        /// </summary>
        public string gradeId { get; set; }
        /// <summary>
        /// 学期
        /// </summary>
        public string termId { get; set; }
        /// <summary>
        /// 图片
        /// </summary>
        public string logoPath { get; set; }
        #endregion
    }}
