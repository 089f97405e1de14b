/*
 * Carries the inputs for changing which students are compared on a question: the question detail,
 * the student ids to compare, a nullable name-visibility flag, and the publish and class ids that
 * scope the request.
 */
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Question.QuestionManager.QuestionDetail;
using System.Collections.Generic;

namespace AddinService.Model.Ratio
{
    public class StudentChangeParam : IParameter
    {
        /// <summary>
        /// 试题详细信息
        /// </summary>
        public GetQuestionDetailResp.Question QuestionDetail { get; set; }

        /// <summary>
        /// 比对的学生Id列表
        /// </summary>
        public List<string> CompareUserIdList { get; set; }

        /// <summary>
        /// 匿名开关，是否可见，即是否已匿名
        /// </summary>
        public bool? IsNameVisable { get; set; }

        /// <summary>
        /// 活动发布主表ID
        /// </summary>
        public string PublishId { get; set; }

        /// <summary>
        /// 班级Id
        /// </summary>
        public string ClassId { get; set; }
    }
}
