using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Question.QuestionManager.QuestionDetail;

namespace AddinService.Model.Paper
{
    /// <summary>
    /// 课堂练习
    /// </summary>
    public class CreateTopicParam : IParameter
    {
        /// <summary>
        /// 方法参数：父题题目详细信息
        /// </summary>
        public GetQuestionDetailResp.Question ParentQuestion { get; set; }

        /// <summary>
        /// 方法参数：题目的详细信息
        /// </summary>
        public GetQuestionDetailResp.Question QuestionDetail { get; set; }

        /// <summary>
        /// 班级Id
        /// </summary>
        public string ClassId { get; set; }

        /// <summary>
        /// 活动发布主表ID
        /// </summary>
        public string PublishId { get; set; }
    }
}
