using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Enum;
using RalmeNix.JsonModel.Interface;
using System.Collections.Generic;

namespace RalmeNix.JsonModel.Evaluate.BatchSubmitEvaluate
{
    /// <summary>
    /// 批量提交评价请求（与web端结构不同之处：使用List容器，使用evaluateId替代scheduleEvaluateLogId）
    /// </summary>
    [Portal(ProtalName="batchSubmitEvaluate", IsNeedCache=false)]
    public class BatchSubmitEvaluateReq : IReqBase
    {
        /// <summary>
        /// Public field rather than property; Newtonsoft.Json still serializes it under the name
        /// "type".
        /// </summary>
        public string type;
        /// <summary>
        /// 班级id
        /// </summary>
        public string classId { get; set; }
        /// <summary>
        /// Carries the value that the web request sends as scheduleEvaluateLogId.
        /// </summary>
        public string evaluateId { get; set; }
        /// <summary>
        /// 点赞记录列表
        /// </summary>
        public List<StudentEvaluate> evaluateRecordList { get; set; }
        /// <summary>
        /// 点赞结果:["批评","表扬"]
        /// </summary>
        public string evaluateResult { get; set; }
        /// <summary>
        /// 分组id
        /// </summary>
        public string groupId { get; set; }
        /// <summary>
        /// 是否是提问评价结果
        /// </summary>
        public string isAskEvaluate { get; set; }
        /// <summary>
        /// 课节id
        /// </summary>
        public string scheduleId { get; set; }
        /// <summary>
        /// 老师id
        /// </summary>
        public string teacherId { get; set; }
    }
}
