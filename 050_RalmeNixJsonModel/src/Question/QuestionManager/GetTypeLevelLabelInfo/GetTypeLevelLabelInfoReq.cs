/*
 * Models the request for getTypeLevelLabelInfo, whose only filter is a SubjectSectionInfo holding
 * a paragraph id and a subject id.
 */
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Enum;
using RalmeNix.JsonModel.Interface;

namespace RalmeNix.JsonModel.Question.QuestionManager.GetTypeLevelLabelInfo
{
    /// <summary>
    /// 查询移动端类型标签列表(getTypeLevelLabelInfo)请求类
    /// </summary>
    [Portal(ProtalName = "getTypeLevelLabelInfo", Module = ModuleEnum.Default,IsNeedCache = true,CacheType = CacheType.SearchList)]
    public class GetTypeLevelLabelInfoReq : IReqBase
    {
        /// <summary>
        /// 筛选参数
        /// </summary>
        public SubjectSectionInfo SubjectSectionInfo { get; set; }

    }
    /// <summary>
    /// The filter pair sent with the request. Both ids are plain strings with no checks.
    /// </summary>
    public class SubjectSectionInfo
    {
        public string paragraphId { get; set; }

        public string subjectId { get; set; }
    }
}
