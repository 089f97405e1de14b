/*
 * Request for getTeachingPlanList: pagination and a list of ordering rules, followed by string
 * filters for title, share range, school section, subject, term, grade and teaching type.
 */
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Public;
using System.Collections.Generic;

namespace RalmeNix.JsonModel.TeachPlan.getTeachingPlanList
{
    [Portal(ProtalName = "getTeachingPlanList")]
    public class GetTeachingPlanListReq : IReqBase
    {

        /// <summary>
        /// 分页
        /// </summary>
        public Pagination pagination { get; set; }

        /// <summary>
        /// 排序的方式
        /// </summary>
        public List<OrderMethod> orderMethodList { get; set; }

        /// <summary>
        /// 教案名称
        /// </summary>
        public string title { get; set; }

        /// <summary>
        /// 分享范围
        /// </summary>
        public string shareRange { get; set; }

        /// <summary>
        /// 能区分一些我的备课是系统推荐 还是我自己的备课
        /// </summary>
        public string schoolSection { get; set; }


        /// <summary>
        /// The subject, term and grade ids line up with the same-named fields on the TeachingPlan
        /// entries returned in the reply.
        /// </summary>
        public string subjectId { get; set; }

        public string termId { get; set; }

        public string gradeId { get; set; }

        public string teachingType { get; set; }

    }
}
