using System.Collections.Generic;
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Public;

namespace RalmeNix.JsonModel.PrepareLesson.updatePrepareLessonCompared
{

    /// <summary>
    /// 批改预习结果
    /// </summary>
    [Portal(ProtalName = "updatePrepareLessonCompared")]
    public class UpdatePrepareLessonComparedReq : IReqBase
    {
         /// <summary>
        /// 班级ID
        /// </summary>
        public string classId { get; set; }
        /// <summary>
        /// 发布ID
        /// </summary>
        public string publishId { get; set; }
        /// <summary>
        /// 预习任务ID
        /// </summary>
        public string taskId { get; set; }
        /// <summary>
        /// 结果ID列表
        /// </summary>
        public List<string> resultIdList { get; set; }
        
        /// <summary>
        /// 是否批改  0 否  1 是
        /// </summary>
        public string everCompared { get; set; }
    }
}
