using System.Collections.Generic;
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Enum;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Public;

namespace RalmeNix.JsonModel.Dimension.GetCourseTypeList
{
    /// <summary>
    /// 课程类型列表
    /// </summary>
    [Portal(ProtalName = "getCourseTypeList", IsNeedCache = true, CacheType = CacheType.ServerCache)]
    public class GetCourseTypeListResp : IRespBase
    {
        /// <summary>
        /// 服务器返回结果类
        /// </summary>
        public ServerResult serverResult { get; set; }

        /// <summary>
        /// 课程类型列表
        /// </summary>
        public List<CourseTypeInfo> CourseTypeList { get; set; }
    }

    /// <summary>
    /// 课程类型
    /// </summary>
    public class CourseTypeInfo
    {
    }
}
