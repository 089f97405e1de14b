/*
 * Response model for the getQuestionAnswerRank portal: a paper-wide full score, a count, an
 * average score and a ranking list, plus the server result. The first four members are public
 * fields rather than properties, which Newtonsoft's default settings read and write the same way.
 */
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Public;
using RalmeNix.LaunchMVVM.Model;
using System.Collections.Generic;

namespace RalmeNix.JsonModel.TaskRecord.getQuestionAnswerRank
{
    [Portal(ProtalName = "getQuestionAnswerRank", IsFilterJsonLog = true)]
    public class GetQuestionAnswerRankResp : IRespBase
    {
        /// <summary>
        /// 卷面成绩为满分的分数
        /// </summary>
        public double fullScore;
        /// <summary>
        /// 满分的人数（卷面成绩达到及格的人数及格线，取预设值60分）
        /// </summary>
        public int fullNumber;
        /// <summary>
        /// 本卷平均成绩
        /// </summary>
        public double averageScore;
        /// <summary>
        /// 排行列表
        /// </summary>
        public List<PaperAnswerRankInfo> getQuestionAnswerRankList;

        /// <summary>
        /// 响应结果
        /// </summary>
        public ServerResult serverResult { get; set; }
    }
    /// <summary>
    /// One ranking row; the score, rank, status and duration are strings, and although the row
    /// derives from ModelBase it raises no change notifications.
    /// </summary>
    public class PaperAnswerRankInfo : ModelBase
    {
        public string publishId { get; set; }

        public string answerUserId { get; set; }
        public string answerUserName { get; set; }
        public string sex { get; set; }
        /// <summary>
        /// 当前用户作答得分
        /// </summary>
        public string totalScore { get; set; }
        /// <summary>
        /// 排序：从1开始
        /// </summary>
        public string rank { get; set; }
        /// <summary>
        /// 当前用户作答状态：0-未接收 1-未做答 2-已做答
        /// </summary>
        public string status { get; set; }
        /// <summary>
        /// 作答用时
        /// </summary>
        public string answerDuration { get; set; }
    }
}
