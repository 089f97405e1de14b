/*
 * Defines the request and response for the "getSmartPaper" portal. The request holds a book id, a
 * search type and a list of SmartPaperSearchModel conditions. Each condition gives chapter and
 * knowledge id lists plus question type, deputy type, difficulty and number, all as strings. The
 * response returns PaperQuestionList entries with a ServerResult.
 */
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Paper.GetPaperInfo;
using RalmeNix.JsonModel.Public;
using RalmeNix.LaunchMVVM.Model;
using System;
using System.Collections.Generic;

namespace RalmeNix.JsonModel.Question.QuestionManager.getSmartPaper
{
    [Portal(ProtalName = "getSmartPaper")]
    public class GetSmartPaperReq : IReqBase
    {
        //目录Id
        public string bookId { get; set; }
        //检索类型
        public string searchType { get; set; }
        /// <summary>
        /// 检索条件
        /// </summary>
        public List<SmartPaperSearchModel> searchModelList { get; set; }
    }

    /// <summary>
    /// Derives from ModelBase, but its auto-properties never call RaisePropertyChanged, so a bound
    /// view shows only the values present when it was bound.
    /// </summary>
    public class SmartPaperSearchModel : ModelBase
    {
        //目录Id
        public List<String> chapterIdList { get; set; }
        /// <summary>
        /// 考点Id
        /// </summary>
        public List<String> knowledgeIdList { get; set; }
        public String questionType { get; set; }
        public String deputyQuestionType { get; set; }
        public String difficult { get; set; }
        public String number { get; set; }
    }

    [Portal(ProtalName = "getSmartPaper")]
    public class GetSmartPaperResp : IRespBase
    {
        /// <summary>
        /// response for question list
        /// </summary>
        public List<PaperQuestionList> paperQuestionList { get; set; }
        public ServerResult serverResult { get; set; }

    }
}
