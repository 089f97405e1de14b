using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Enum;
using RalmeNix.JsonModel.Interface;

namespace RalmeNix.JsonModel.ResourceOperate.getThemeList
{
    /// <summary>
    /// 获取直属主题
    /// </summary>
    [Portal(ProtalName = "getThemeList", Module = ModuleEnum.ResourceCenter)]
    public class GetThemeListReq : IReqBase
    {
        /// <summary>
        /// 父主题ID
        /// </summary>
        public string parentthemeid { get; set; }
        /// <summary>
        /// 主题所属学科
        /// </summary>
        public string subjectid { get; set; }
        /// <summary>
        /// 主题所属学段
        /// </summary>
        public string schoolsection { get; set; }
        /// <summary>
        /// 主题分享范围
        /// </summary>
        public string shareRange { get; set; }
        /// <summary>
        /// 班级id
        /// </summary>
        public string orgId { get; set; }
    }
}
