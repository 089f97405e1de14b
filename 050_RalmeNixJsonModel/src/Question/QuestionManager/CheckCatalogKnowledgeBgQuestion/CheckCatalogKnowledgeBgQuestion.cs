/*
 * Defines the request and response for the "checkCatalogKnowledgeBgQuestion" portal. The request
 * sends lists of catalog and knowledge ids, and the response returns a plain string list,
 * checkQuestionList, with a ServerResult.
 */
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Paper.GetPaperInfo;
using RalmeNix.JsonModel.Public;
using System.Collections.Generic;

namespace RalmeNix.JsonModel.Question.QuestionManager.CheckCatalogKnowledgeBgQuestion
{
    [Portal(ProtalName = "checkCatalogKnowledgeBgQuestion")]
    public class CheckCatalogKnowledgeBgQuestionReq : IReqBase
    {
        public List<string> catalogIdList { get; set; }
        public List<string> knowledgeIdList { get; set; }
    }
    [Portal(ProtalName = "checkCatalogKnowledgeBgQuestion")]
    public class CheckCatalogKnowledgeBgQuestionResp : IRespBase
    {
        public List<string> checkQuestionList { get; set; }
        public ServerResult serverResult { get; set; }
    }
}
