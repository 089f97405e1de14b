/*
 * Request for getTeachingActivityList that filters by catalog, content type and curriculum, with
 * optional paging. Every filter is a string that defaults to null.
 */
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Public;

namespace RalmeNix.JsonModel.ResourceOperate.getTeachingActivityList
{
    /// <summary>
    /// Has no Module setting, unlike the ResourceCenter requests here.
    /// </summary>
    [Portal(ProtalName = "getTeachingActivityList")]
    public class GetTeachingActivityListReq : IReqBase
    {
        /// <summary>
        /// 章节ID
        /// </summary>
        public string catalogId { get; set; }

        /// <summary>
        /// 资源类型
        /// </summary>
        public string contentType { get; set; }

        /// <summary>
        /// 课程ID
        /// </summary>
        public string curriculumId { get; set; }

        /// <summary>
        /// 分页
        /// </summary>
        public Pagination pagination { get; set; }
    }
}
