/*
 * Requests the ask-evaluation student list for one class, schedule and teacher, with caching
 * turned off in its Portal tag.
 */
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Interface;

namespace RalmeNix.JsonModel.Evaluate.GetAskEvaluateList
{
    [Portal(ProtalName="getAskEvaluateList",IsNeedCache=false)]
    public class GetAskEvaluateListReq: IReqBase
    {
        /// <summary>
        /// 班级id
        /// </summary>
        public string classId { get; set; }
        public string scheduleId { get; set; }
        public string teacherId { get; set; }
    }
}
