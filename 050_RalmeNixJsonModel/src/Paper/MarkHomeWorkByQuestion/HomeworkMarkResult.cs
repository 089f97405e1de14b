using System.Collections.Generic;
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Public;

namespace RalmeNix.JsonModel.Paper.MarkHomeWorkByQuestion
{
    /// <summary>
    /// Marks homework question by question for several students in one call. The portal name is
    /// spelled as the server expects, so do not correct the spelling.
    /// </summary>
    [Portal(ProtalName = "markHomeworkByQuesion")]
    public class MarkHomeworkByQuesionReq : IReqBase
    {
        /// <summary>
        /// ID-发布ID
        /// </summary>
        public string publishId { get; set; }

        /// <summary>
        /// One entry per student and question, with child scores nested inside.
        /// </summary>
        public List<HomeworkMarkResult> homeworkMarkResultList { get; set; }
    }

    public class HomeworkMarkResult
    {
        /// <summary>
        /// ID-学生ID
        /// </summary>
        public string studentId { get; set; }

        /// <summary>
        /// ID-题目ID
        /// </summary>
        public string questionId { get; set; }

        /// <summary>
        /// ID-小题ID
        /// </summary>
        public string childId { get; set; }
        /// <summary>
        /// ID-得分
        /// </summary>
        public string result { get; set; }

        /// <summary>
        /// ID-打分
        /// </summary>
        public string score { get; set; }

        /// <summary>
        /// ID-给的评语
        /// </summary>
        public string remark { get; set; }

        /// <summary>
        /// 小题列表
        /// </summary>
        public List<ChildMarkResult> childMarkResultList { get; set; }
    }

    /// <summary>
    /// Score of one child question, keyed by sequenceNo.
    /// </summary>
    public class ChildMarkResult
    {
        /// <summary>
        /// ID-序号
        /// </summary>
        public string sequenceNo { get; set; }
        /// <summary>
        /// ID-得分
        /// </summary>
        public string result { get; set; }
        /// <summary>
        /// ID-打分
        /// </summary>
        public string score { get; set; }
    }


    /// <summary>
    /// Uses the same portal name as the request.
    /// </summary>
    [Portal(ProtalName = "markHomeworkByQuesion")]
    public class MarkHomeworkByQuesionResp : IRespBase
    {
        /// <summary>
        /// 是否成功
        /// </summary>
        public bool isSuccess { get; set; }



        /// <summary>
        /// Element types are the lower-case classes below. They are separate from
        /// HomeworkMarkResult and ChildMarkResult, so changing one set does not change the other.
        /// </summary>
        public List<homeworkMarkResult> homeworkMarkResultList { get; set; }

        public ServerResult serverResult { get; set; }
    }

    /// <summary>
    /// Per-question result returned by the server. The child ID arrives as child, not childId.
    /// </summary>
    public class homeworkMarkResult
    {
        /// <summary>
        /// ID-题目ID
        /// </summary>
        public string questionId { get; set; }
        /// <summary>
        /// ID-得分
        /// </summary>
        public string result { get; set; }
        /// <summary>
        /// ID-学生ID
        /// </summary>
        public string studentId { get; set; }
        /// <summary>
        /// ID-小题
        /// </summary>
        public string child { get; set; }

        /// <summary>
        /// Child results carry only result, with no sequence number.
        /// </summary>
        public List<childMarkResult> childMarkResultList { get; set; }
    }

    /// <summary>
    /// Result-only shape for child marks in the response.
    /// </summary>
    public class childMarkResult
    {
        /// <summary>
        /// ID-得分
        /// </summary>
        public string result { get; set; }
    }


}
