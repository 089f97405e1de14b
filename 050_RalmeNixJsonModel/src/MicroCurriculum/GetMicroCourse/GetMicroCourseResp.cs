/*
 * Response of the getMicroCourse portal call. The Portal attribute marks it as cached through its
 * microCourse property and as carrying rich text.
 */
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Public;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Enum;

namespace RalmeNix.JsonModel.MicroCurriculum.GetMicroCourse
{
    /// <summary>
    /// 响应参数
    /// </summary>
    [Portal(ProtalName = "getMicroCourse", IsNeedCache = true, IsContainRichText = true, CacheType = CacheType.ResourceCache, CachePropertyName = "microCourse")]
    public class GetMicroCourseResp : IRespBase
    {
        public MicroCourseDetail microCourse { get; set; }
        public ServerResult serverResult { get; set; }
    }
}
