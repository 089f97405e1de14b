/*
 * Request for the getMicroCourse portal call. It names a micro course and a class, and it exposes
 * two computed values that the DBResourceReq attributes mark for a local resource lookup.
 */
using System;
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Enum;

namespace RalmeNix.JsonModel.MicroCurriculum.GetMicroCourse
{
    [Portal(ProtalName = "getMicroCourse", IsNeedCache = false, CacheType = CacheType.ResourceCache)]
    public class GetMicroCourseReq : IReqBase
    {
        public String isFilterPrivate { get; set; }

        /// <summary>
        /// /小初高微课
        /// </summary>
        public MicroCurriculumBase microCourse { get; set; }

        /// <summary>
         /// 班级ID
         /// </summary>
        public String classId { get; set; }


        [DBResourceReq(DbResourceReqType = DBResourceReqType.ResourceID)]
        public String resourceId
        {
            get
            {
                // With no microCourse the ID is string.Empty. With one, its microCourseId is
                // passed through even when that is null.
                if (microCourse != null)
                {
                    return microCourse.microCourseId;
                }
                return string.Empty;
            }
        }

        [DBResourceReq(DbResourceReqType = DBResourceReqType.SubContentType)]
        public String subContentType
        {
            get
            {
                // Fixed sub content type code, the same for every request; the property has no
                // setter.
                return "60009";
            }
        }
    }
}
