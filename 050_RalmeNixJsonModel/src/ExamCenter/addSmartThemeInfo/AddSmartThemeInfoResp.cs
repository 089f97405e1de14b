using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Public;
#region

#endregion

namespace RalmeNix.JsonModel.ExamCenter.addSmartThemeInfo
{
    /// <summary>
    /// Has no Portal attribute. addThemeReq echoes the stored theme as the server saved it.
    /// </summary>
    public class AddSmartThemeInfoResp : IRespBase
    {
        #region 公共属性

        /// <summary>
        ///     接口通用返回结果
        /// </summary>
        public ServerResult serverResult { get; set; }

        /// <summary>
        ///     新增作业的
        ///     ID
        /// </summary>
        public string themeId { get; set; }

        /// <summary>
        ///     新增的主题信息
        /// </summary>
        public AddThemeReq addThemeReq { get; set; }       

        #endregion
    }

    /// <summary>
    /// The theme as the server stored it. Its flags use a different encoding from the request:
    /// isAllowDownload uses 1 and 2, while isAllowEdit uses 0 and 1.
    /// </summary>
    public class AddThemeReq
    {
       
        #region 公共属性   

        /// <summary>
        /// 创建时间
        /// </summary>
        public string createTime { get; set; }
        /// <summary>
        /// 创建者id
        /// </summary>
        public string creator { get; set; }
        public string gradeId { get; set; }
        /// <summary>
        /// 是否允许下载 1-允许 2-不允许
        /// </summary>
        public string isAllowDownload { get; set; }
        /// <summary>
        /// 是否允许编辑 0-允许 1-不允许
        /// </summary>
        public string isAllowEdit { get; set; }
        /// <summary>
        /// 最后更新时间
        /// </summary>
        public string lastUpdateTime { get; set; }
        /// <summary>
        /// 排序编号
        /// </summary>
        public string orderNo { get; set; }
        public string orgId { get; set; }
        /// <summary>
        /// 父级主题ID
        /// </summary>
        public string parentThemeId { get; set; }
        public string schoolSection { get; set; }
        public string shareRange { get; set; }
        /// <summary>
        /// 状态
        /// </summary>
        public string status { get; set; }
        /// <summary>
        /// 子主题类型
        /// </summary>
        public string subThemeType { get; set; }
        /// <summary>
        /// 学科id
        /// </summary>
        public string subjectId { get; set; }
        /// <summary>
        /// 学期
        /// </summary>
        public string termId { get; set; }
        /// <summary>
        /// 主题名称
        /// </summary>
        public string themeName { get; set; }

        public string themeType { get; set; }
        #endregion
    }

    #region

    #endregion
}
