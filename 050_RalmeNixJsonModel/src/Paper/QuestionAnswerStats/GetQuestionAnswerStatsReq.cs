using RalmeNix.JsonModel.Public;

namespace RalmeNix.JsonModel.Paper.QuestionAnswerStats
{
    /// <summary>
    /// 根据题目或者小题的ID获得答题的统计数据
    /// </summary>
    [RalmeNix.JsonModel.Attributes.Portal(ProtalName = "getQuestionAnswerStats")]
    public class GetQuestionAnswerStatsReq : RalmeNix.JsonModel.Interface.IReqBase
    {
        /// <summary>
        /// “question”大题；“child”小题
        /// </summary>
        public string type { get; set; }

        /// <summary>
        /// 试卷发放ID
        /// </summary>
        public string publishId { get; set; }
        /// <summary>
        /// 班级ID
        /// </summary>
        public string classId { get; set; }


        /// <summary>
        /// 被统计的试题或小题的ID
        /// </summary>
        public string questionId { get; set; }

        /// <summary>
        /// 复合题的大题ID
        /// </summary>
        public string parentQuestionId { get; set; }
        /// <summary>
        /// 路径的类型"getQuestionResultInGroup"获得组内的试卷类型，需要传
        /// </summary>
        public string contenttype { get; set; }
    }
}
