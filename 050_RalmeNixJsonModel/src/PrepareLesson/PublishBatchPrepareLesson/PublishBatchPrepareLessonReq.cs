/*
 * Request body for the publishBatchPrepareLesson portal. Its list element resolves to the
 * publish-specific PrepareLesson in this namespace, and the Portal attribute sets
 * IsFilterWhenPreviewTeach to false.
 */
using System.Collections.Generic;
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Public;
using RalmeNix.JsonModel.Enum;
using RalmeNix.JsonModel.Public.Enum;

namespace RalmeNix.JsonModel.PrepareLesson.PublishBatchPrepareLesson
{
    /// <summary>
    /// 批量发布预习任务
    /// </summary>
    [Portal(ProtalName = "publishBatchPrepareLesson", Module = ModuleEnum.Default, IsFilterWhenPreviewTeach = false)]
    public class publishBatchPrepareLessonReq : IReqBase
    {
        public List<PrepareLesson> prepareLessonList { get; set; }
    }
}
