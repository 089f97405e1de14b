/*
 * Evaluation summary for one answering user: id, name, per-teacher evaluation count, an average
 * score stored as an int so it holds no fraction, and a numeric teacher rank.
 */
namespace RalmeNix.JsonModel.Question
{
    public class QuestionEvalModel
    {
        public string answerUserId
        {
            get;
            set;
        }

        // 回答用户的名字
        public string answerUserName
        {
            get;
            set;
        }

        // 每个老师评论的计数
        public int eachEvalCount
        {
            get;
            set;
        }

        // 平均分
        public int eachEvalScore
        {
            get;
            set;
        }

        // 教师职称
        public int teacherRank
        {
            get;
            set;
        }
    }
}
