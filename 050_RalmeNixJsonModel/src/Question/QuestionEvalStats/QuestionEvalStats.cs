using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Public;
using System.Collections.Generic;

namespace RalmeNix.JsonModel.Question.QuestionEvalStats
{
    /// <summary>
    /// Per-student evaluation ranking for one question in one publish record.
    /// </summary>
    [Portal(ProtalName = "getQuestionEachEvalStats")]
    public class GetQuestionEachEvalStatsReq : IReqBase
    {
        /// <summary>
        /// 用户id stuId
        /// </summary>
        public string userId { get; set; }
        /// <summary>
        /// 发布记录ID
        /// </summary>
        public string publishId { get; set; }
        /// <summary>
        /// For a sub question, parentQuestionId names the question that holds it.
        /// </summary>
        public string questionId { get; set; }
        public string parentQuestionId { get; set; }
        /// <summary>
        /// 班级id
        /// 查询全部时，客户端传入空字符串即可
        /// </summary>
        public string classId { get; set; }

        /// <summary>
        /// 固定值 1：课堂检测（或当前班级即可）    【当场景为课堂检测的时候需要传入此明细，上传试题解答时传入此选项】
        /// 如是课堂检测则要带这个 否则就不需要带
        /// </summary>
        public string sceneType { get; set; }
        /// <summary>
        /// 排序字段，排序字段有：RankOrder，SuggestNum
        /// </summary>
        public string orderField { get; set; }
    }

    /// <summary>
    /// One RankInfoModel per student, ordered by the field chosen in orderField.
    /// </summary>
    [Portal(ProtalName = "getQuestionEachEvalStats")]
    public class GetQuestionEachEvalStatsResp : IRespBase
    {
        public List<RankInfoModel> rankInfoList { get; set; }
        public ServerResult serverResult { get; set; }
    }

    public class RankInfoModel
    {
        /// <summary>
        /// 平均优秀程度
        /// </summary>
        public string averageRank { get; set; }
        /// <summary>
        /// 离总平均值最靠近的优秀程度ID
        /// </summary>
        public string averageEvaluateItemId { get; set; }
        /// <summary>
        /// Every numeric value below, such as rankOrder and suggestNum, arrives as a string and
        /// needs parsing before sorting or arithmetic.
        /// </summary>
        public string publishId { get; set; }
        /// <summary>
        /// 大题id
        /// </summary>
        public string questionId { get; set; }

        /// <summary>
        /// 学生查询排名 排名次序1，2，3
        /// </summary>
        public string rankOrder { get; set; }
        /// <summary>
        /// Identifies the student the ranking row belongs to.
        /// </summary>
        public string studentId { get; set; }
        public string studentName { get; set; }
        /// <summary>
        /// 统计当前课堂测试人数
        /// </summary>
        public string suggestNum { get; set; }
        /// <summary>
        /// 教师评价
        /// </summary>
        public string teacherRank { get; set; }

        /// <summary>
        /// 教师评价优秀程度
        /// </summary>
        public string teacherEvaluateItemId { get; set; }

        /// <summary>
        /// 性别  1表示 女 sex
        /// </summary>
        public string sex { get; set; }
    }
}
