using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Question.QuestionManager.QuestionDetail;

namespace AddinService.Model.Ratio
{
    /// <summary>
    /// 推送试题的参数
    /// </summary>
    public class ChangeQuestionParam : IParameter
    {
        /// <summary>
        /// 题目详细信息
        /// </summary>
        public GetQuestionDetailResp.Question QuestionDetail { get; set; }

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
