/*
 * Request for the submitExpandTest portal, a list of submitted questions. Each SubmitAnswer holds
 * publish, parent and question ids, a type level and content, plus a list of StudentAnswer
 * entries.
 */
using System.Collections.Generic;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Enum;

namespace RalmeNix.JsonModel.Question.SubmitClassTest
{
    /// <summary>
    /// Only the portal name is set, so the attribute's defaults apply to caching and module.
    /// </summary>
    [Portal(ProtalName = "submitExpandTest")]
    public class SubmitExpandTestReq: IReqBase
    {
        public List<SubmitAnswer> submitAnswerList { get; set; }
    }

    public class SubmitAnswer
    {
        public string publishId { get; set; }
        public string parentId { get; set; }
        public string questionId { get; set; }
        public string typeLevel { get; set; }
        public string questionContent { get; set; }
        public List<StudentAnswer> answerList { get; set; }
    }

    /// <summary>
    /// One student's answer: user id, content, result, score kept as a string, and spendTime kept
    /// as an int.
    /// </summary>
    public class StudentAnswer
    {
        public string answerUserId { get; set; }
        public string content { get; set; }
        public string result { get; set; }
        public string score { get; set; }
        public int spendTime { get; set; }
    }
}
