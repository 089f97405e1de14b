/*
 * Defines the request and response for the "getAnotherQuestion" portal. The request carries a book
 * id, a count, a single questionId, a questionIdList, a question type and a label id, all as
 * strings. The response returns PaperQuestionList entries with a ServerResult.
 */
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Paper.GetPaperInfo;
using RalmeNix.JsonModel.Public;
using RalmeNix.LaunchMVVM.Model;
using System.Collections.Generic;

namespace RalmeNix.JsonModel.Question.QuestionManager.GetAnotherQuestion
{
    [Portal(ProtalName = "getAnotherQuestion")]
    public class GetAnotherQuestionReq : IReqBase
    {
        public string bookId { get; set; }
        /// <summary>
        /// number is sent as text, so callers convert any count to a string before filling it.
        /// </summary>
        public string number { get; set; }
        //题目id
        public string questionId { get; set; }
        public List<string> questionIdList { get; set; }
        //题目类型
        public string questionType { get; set; }
        //标签id
        public string typelevellabelid { get; set; }
    }

    [Portal(ProtalName = "getAnotherQuestion")]
    public class GetAnotherQuestionResp : IRespBase
    {
        public List<PaperQuestionList> paperQuestionList { get; set; }
        public ServerResult serverResult { get; set; }
    }
}
