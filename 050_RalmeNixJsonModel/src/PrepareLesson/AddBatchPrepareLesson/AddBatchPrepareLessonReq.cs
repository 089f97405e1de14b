using System.Collections.Generic;
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Public;
using RalmeNix.JsonModel.Public.Enum;
using MelroRex.LaunchUtils;
using RalmeNix.JsonModel.Enum;

namespace RalmeNix.JsonModel.PrepareLesson.AddBatchPrepareLesson
{
    /// <summary>
    /// 添加备课出题
    /// </summary>
    [Portal(ProtalName = "addBatchPrepareLesson", IsNeedCache = true, SyncType = SyncType.Submit, ResoureType = InterfaceResoureType.Preview,
         OperateType = ResourceOperateType.Add, IsList = true, CachePropertyName = "prepareLessonList", IsContainRichText = true)]
    public class addBatchPrepareLessonReq : IReqBase
    {
        /// <summary>
        /// 预习
        /// </summary>
        public List<PrepareLesson> prepareLessonList { get; set; }
    }
}
