/*
 * Response for getUserInitInfo. It gives the user's subject, grade, term and section ids at the
 * top level, plus a list of UserInitInfo entries that hold the same four fields. GetUserInfoResp
 * repeats the top-level fields and the server result without the list, and it does not implement
 * IRespBase.
 */
using System.Collections.Generic;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Enum;
using RalmeNix.JsonModel.Public;

namespace RalmeNix.JsonModel.Question.Public.GetUserInitInfo
{
    /// <summary>
    /// This attribute names the QuestionCenter module, while the matching request names the Default
    /// module.
    /// </summary>
    [Portal(ProtalName = "getUserInitInfo", CacheType = CacheType.UserCache, IsNeedCache = true, Module = ModuleEnum.QuestionCenter)]
    public class GetUserInitInfoResp:IRespBase
    {
        // 科目编号
        public string subjectid { get; set; }

        // 年级编号
        public string grade { get; set; }

        // 学期
        public string term { get; set; }

        // 学段编号
        public string paragraphid { get; set; }
        
        // 用户初始化信息集合
        public List<UserInitInfo> userInitInfoList { get; set; }

        public ServerResult serverResult { get; set; }
    }

    /// <summary>
    /// Same four fields as the top level, but subjectId and paragraphId use different casing from
    /// subjectid and paragraphid there.
    /// </summary>
    public class UserInitInfo 
    {
        // 科目编号
        public string subjectId { get; set; }

        // 年级编号
        public string grade { get; set; }

        // 学期
        public string term { get; set; }

        // 学段编号
        public string paragraphId { get; set; }
    }

    // only for convert
    public class GetUserInfoResp
    {
        // 科目编号
        public string subjectid { get; set; }

        // 年级编号
        public string grade { get; set; }

        // 学期
        public string term { get; set; }

        // 学段编号
        public string paragraphid { get; set; }

        public ServerResult serverResult { get; set; }
    }
}
