/*
 * Response for QueryTypeLevelInfo, holding a four-level tree along with the server result. Each
 * SchoolSection holds SubjectInfo entries, each subject holds TypeLevel groups, and each group
 * holds TypeLevelLabelInfo labels. Every node carries an id and a name, and the leaf labels also
 * carry typeKey.
 */
using System.Collections.Generic;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Enum;
using RalmeNix.JsonModel.Public;

namespace RalmeNix.JsonModel.Question.Public.GetAllTypeLevelLabelInfo
{
    /// <summary>
    /// These attribute values match the ones on GetAllTypeLevelLabelInfoReq, so the request and the
    /// response name the same portal and cache settings.
    /// </summary>
    [Portal(ProtalName = "QueryTypeLevelInfo", CacheType = CacheType.ServerCache, IsNeedCache = true, Module = ModuleEnum.Default)]
    public class GetAllTypeLevelLabelInfoResp : IRespBase
    {
        // 获取题型、难度集合
        public List<SchoolSection> schoolSectionList { get; set; }

        public ServerResult serverResult { get; set; }
    }

    #region 用到的类型列表

    // 学段对象
    public class SchoolSection
    {
        public string paragraphId { get; set; }
        public string paragraphName { get; set; }
        public List<SubjectInfo> subjectInfoList { get; set; }
    }

    // 科目对象
    public class SubjectInfo
    {
        public string subjectId { get; set; }
        public string subjectName { get; set; }
        public List<TypeLevel> typeLevelList { get; set; }
    }

    // 题型、难度对象
    public class TypeLevel
    {
        public string typeLevelId { get; set; }
        public string typeLevelName { get; set; }
        public List<TypeLevelLabelInfo> typeLevelLabelList { get; set; }
    }

    // 题型/难度标签 
    public class TypeLevelLabelInfo
    {
        public string typeKey { get; set; }
        public string typeLevelLabelId { get; set; }
        public string typeLevelLabelName { get; set; }
    }

    #endregion
}
