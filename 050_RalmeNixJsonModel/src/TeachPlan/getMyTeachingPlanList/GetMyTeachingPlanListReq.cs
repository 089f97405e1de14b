/*
 * Request for getMyTeachingPlanList, paging and ordering teaching plans with optional filters by
 * class, subject, title, begin and end times and timeType, all sent as strings.
 */
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Public;
using System.Collections.Generic;

namespace RalmeNix.JsonModel.TeachPlan.getMyTeachingPlanList
{
    [Portal(ProtalName = "getMyTeachingPlanList")]
    public class GetMyTeachingPlanListReq : IReqBase
    {
        public Pagination pagination { get; set; }

        public List<OrderMethod> orderMethodList { get; set; }

        public string beginTime { get; set; }

        public string classId { get; set; }

        public string endTime { get; set; }

        public string subjectId { get; set; }

        public string timeType { get; set; }

        public string title { get; set; }
    }
}
