/*
 * Request body for the editBatchPrepareLesson portal: a list of PrepareLesson entries. The Portal
 * attribute marks it as a cached, list-based Modify submission containing rich text, with
 * prepareLessonList named as the cache property.
 */
using System.Collections.Generic;
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Public;
using RalmeNix.JsonModel.Public.Enum;
using MelroRex.LaunchUtils;
using RalmeNix.JsonModel.Enum;



namespace RalmeNix.JsonModel.PrepareLesson.EditBatchPrepareLesson
{
    [Portal(ProtalName = "editBatchPrepareLesson", IsNeedCache = true, SyncType = SyncType.Submit, ResoureType = InterfaceResoureType.Preview,
         OperateType = ResourceOperateType.Modify, IsList = true, CachePropertyName = "prepareLessonList", IsContainRichText = true)]
    public class editBatchPrepareLessonReq : IReqBase
    {
        /// <summary>
        /// 预习任务，长度：[0：]
        /// </summary>
        public List<PrepareLesson> prepareLessonList { get; set; }
    }
}
