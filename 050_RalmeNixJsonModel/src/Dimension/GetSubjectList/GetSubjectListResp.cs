using System.Collections.Generic;
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Enum;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Public;

namespace RalmeNix.JsonModel.Dimension.GetSubjectList
{
    /// <summary>
    /// 所有学段及其科目
    /// </summary>
    [Portal(ProtalName = "getSubjectList", IsNeedCache = true, CacheType = CacheType.ServerCache)]
    public class GetSubjectListResp : IRespBase
    {
        /// <summary>
        /// 服务器返回结果类
        /// </summary>
        public ServerResult serverResult { get; set; }

        /// <summary>
        /// 学段列表
        /// </summary>
        public List<Section> sectionList { get; set; }
    }

    /// <summary>
    /// 学段及其科目
    /// </summary>
    public class Section
    {
        /// <summary>
        /// 学段ID
        /// </summary>
        public string sectionId { get; set; }
        /// <summary>
        /// 学段名称
        /// </summary>
        public string sectionName { get; set; }
        /// <summary>
        /// 学段下的科目
        /// </summary>
        public List<SubjectInfo> subjectList { get; set; }
    }

    /// <summary>
    /// 科目
    /// </summary>
    public class SubjectInfo
    {
        /// <summary>
        /// 科目ID
        /// </summary>
        public string subjectId { get; set; }
        /// <summary>
        /// 科目名称
        /// </summary>
        public string subjectName { get; set; }
    }
}
