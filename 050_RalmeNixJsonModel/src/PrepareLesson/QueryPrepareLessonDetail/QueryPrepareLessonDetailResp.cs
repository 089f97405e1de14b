/*
 * Response for queryPrepareLessonDetail: the detailed prepareLesson plus the server result, with
 * prepareLesson named in the Portal attribute as the cached, rich-text property.
 */
using System.Xml.Serialization;
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Public;
using RalmeNix.JsonModel.Enum;
using MelroRex.LaunchUtils;
using Newtonsoft.Json;

namespace RalmeNix.JsonModel.PrepareLesson.QueryPrepareLessonDetail
{
    /// <summary>
    /// 班级预习详情
    /// </summary>
    [Portal(ProtalName = "queryPrepareLessonDetail", IsNeedCache = true, IsContainRichText = true, CacheType = CacheType.ResourceCache, CachePropertyName = "prepareLesson")]
    public class queryPrepareLessonDetailResp : IRespBase
    {
        public PrepareLessionDetail prepareLesson { get; set; }
        public ServerResult serverResult { get; set; }

    }
}
