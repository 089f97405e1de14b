/*
 * Reply for getMyTeachingPlanList: a page of TeachingPlan entries, a total count given as a
 * string, and the status block. Each TeachingPlan derives from ModelBase and carries plan, course
 * hour, content and catalog fields, plus its nested TeachingRecord list.
 */
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.LessonPackage.GetTeachRecordList;
using RalmeNix.JsonModel.Public;
using RalmeNix.LaunchMVVM.Model;
using System.Collections.Generic;

namespace RalmeNix.JsonModel.TeachPlan.getMyTeachingPlanList
{
    [Portal(ProtalName = "getMyTeachingPlanList")]
    public class GetMyTeachingPlanListResp : IRespBase
    {
        public ServerResult serverResult { get; set; }

        public List<TeachingPlan> teachingPlanList { get; set; }

        public string totalnum { get; set; }
    }

    public class TeachingPlan:ModelBase
    {
        public string courseHourId { get; set; }

        public string courseHourName { get; set; }

        public string coursewareId { get; set; }

        /// <summary>
        /// createtime and createTime, and likewise creatorid and creatorId, differ only in case;
        /// each is a separate property that keeps its own value.
        /// </summary>
        public string createtime { get; set; }

        public string courseHoureIsHistory { get; set; }

        public string creatorid { get; set; }

        public string lastUpdateTime { get; set; }

        public string teachingPlanId { get; set; }

        public string teachingType { get; set; }

        public string title { get; set; }

        /// <summary>
        /// A read-only alias of contentId with no setter, so JSON input cannot set it, and it
        /// always returns whatever contentId holds, including null.
        /// </summary>
        public string bookId { get { return contentId; } }

        public string catalogId { get; set; }

        public string catalogName { get; set; }
        public string contentId { get; set; }

        public string contentName { get; set; }

        public string createTime { get; set; }

        public string creatorId { get; set; }

        public string creatorName { get; set; }

        public string isHaveTeachingRecord { get; set; }

        public List<TeachingRecord> teachingRecordList { get; set; }
        
    }
}
