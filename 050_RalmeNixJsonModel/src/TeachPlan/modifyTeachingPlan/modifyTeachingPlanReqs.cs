/*
 * Request for modifyTeachingPlan, wrapping one TeachingPlanInfo. getTeachingPlanByPrepareLogId
 * returns that same IParameter type, so a fetched plan can be edited and sent back as the same
 * object. Its teachingPlanLinkList holds the plan's TeachingPlanLink steps, each carrying its own
 * order number.
 */
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Interface;
using System.Collections.Generic;

namespace RalmeNix.JsonModel.TeachPlan.modifyTeachingPlan
{
    [Portal(ProtalName = "modifyTeachingPlan")]
    public class ModifyTeachingPlanReq : IReqBase
    {
        public TeachingPlanInfo teachingPlan { get; set; }
    }
    /// <summary>
    /// Mostly strings: usetime is the only numeric field, and teachingtype keeps its lower-case
    /// spelling.
    /// </summary>
    public class TeachingPlanInfo: IParameter
    {
        public string teachingPlanId { get; set; }

        public string title { get; set; }

        public string shareRange { get; set; }

        public string schoolSection { get; set; }

        public string subjectId { get; set; }

        public string subjectName { get; set; }

        public string gradeId { get; set; }

        public string gradeName { get; set; }

        public string termId { get; set; }

        public string termName { get; set; }

        public string bookId { get; set; }

        public string bookName { get; set; }

        public string catalogId { get; set; }

        public string catalogName { get; set; }

        public string createDate { get; set; }

        public string isMyOwn { get; set; }

        public string createUserId { get; set; }

        public string createUserName { get; set; }

        public string lastModifyTime { get; set; }
        public string fileUrl { get; set; }

        public string fileName { get; set; }

        public string courseHourId { get; set; }

        public string coursewareId { get; set; }

        public string teachingtype { get; set; }

        public int usetime { get; set; }
        public List<TeachingPlanLink> teachingPlanLinkList { get; set; }
    }

    public class TeachingPlanLink
    {
        /// <summary>
        /// Each link repeats a teachingPlanId; nothing here requires it to equal the id of the
        /// enclosing plan.
        /// </summary>
        public string teachingPlanId { get; set; }

        /// <summary>
        /// The link's only numeric field; this model does not sort the list by it or check it for
        /// duplicates.
        /// </summary>
        public int orderNo { get; set; }

        public string linkType { get; set; }
        public string linkName { get; set; }

        public string linkValue { get; set; }

        public string isEdit { get; set; }

        public string lastModifyTime { get; set; }

        public string fixflag { get; set; }


    }
}
