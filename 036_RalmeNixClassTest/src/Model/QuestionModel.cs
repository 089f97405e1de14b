/*
 * Pairs a sequence-number string with a Question object from the imported question-detail
 * response.
 */
using static RalmeNix.JsonModel.Question.QuestionManager.QuestionDetail.GetQuestionDetailResp;

namespace RalmeNix.ClassTest.Model
{
    public class QuestionModel
    {
        public string SequenceNo { get; set; }
        public Question QuestionDetail { get; set; }
    }
}
