using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Interface;

namespace RalmeNix.JsonModel.ResourceOperate.getRecentlyThemeList
{
    /// <summary>
    /// 按资源类型及学段最近圈定查询主题列表请求类
    /// </summary>
    [Portal(ProtalName = "getRecentlyThemeList")]
    public class GetRecentlyThemeListReq:IReqBase
    {
        /// <summary>
        ///学段，用此参数区分电字和语文圈定
        /// </summary>
        public string schoolsection { get; set; }
        /// <summary>
        /// 【学科ID】
        /// </summary>
        public string subjectid { get; set; }
    }
}
