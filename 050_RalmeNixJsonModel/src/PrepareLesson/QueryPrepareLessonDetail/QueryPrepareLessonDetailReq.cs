/*
 * Request for a single pre-lesson's detail, marked in the Portal attribute for resource caching.
 * Two read-only properties marked DBResourceReq expose the resource id taken from prepareLesson
 * and a fixed sub-content type.
 */
using System.Xml.Serialization;
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Public;
using RalmeNix.JsonModel.Enum;
using Newtonsoft.Json;


namespace RalmeNix.JsonModel.PrepareLesson.QueryPrepareLessonDetail
{
    /// <summary>
    /// 班级预习详情
    /// </summary>
    [Portal(ProtalName = "queryPrepareLessonDetail", IsNeedCache = true, CacheType = CacheType.ResourceCache)]
    public class queryPrepareLessonDetailReq : IReqBase
    {
        /// <summary>
        /// 是否过滤隐私字段，1 过滤 0 不过滤
        /// </summary>
        public string isFilterPrivate { get; set; }
        public PrepareLessonBase prepareLesson { get; set; }

        public string classId { get; set; }

        [DBResourceReq(DbResourceReqType = DBResourceReqType.ResourceID)]
        public string resourceId
        {
            get
            {
                // A missing prepareLesson gives an empty string, while a present one without an id
                // gives null.
                if (prepareLesson != null)
                {
                    return prepareLesson.prepareLessonId;
                }
                return string.Empty;
            }
        }

        [DBResourceReq(DbResourceReqType = DBResourceReqType.SubContentType)]
        public string subContentType
        {
            get
            {
                // The same fixed code is returned on every call; with no setter, it is not read
                // from JSON input.
                return "60003";
            }
        }


    }
}
