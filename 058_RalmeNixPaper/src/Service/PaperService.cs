/*
 * Implements IPaperService as a stateless facade that passes each call straight to static helpers
 * for validating, converting, uploading, saving and fetching papers and questions. No fields are
 * kept, and no method depends on another having been called first. Each return value is the
 * helper's own result, passed back unchanged. The one exception is the question-selection call,
 * which builds a new control instead of delegating.
 */
using RalmeNix.Paper.View.SelectQuestion;
using System.Collections.ObjectModel;
using AddinService.Interface.Paper;
using System.Windows.Controls;
using RalmeNix.JsonModel.Paper.GetPaperInfo;
using RalmeNixModel = RalmeNix.JsonModel.Question.QuestionManager.QuestionDetail.GetQuestionDetailResp;
using System.Collections.Generic;
using RalmeNix.Paper.Function;
using ValidateMod = RalmeNix.Paper.Service.PublishPaperValidation;
using RalmeNix.JsonModel.Paper.AddMyPaper;
using PaperResourceQuestionConverter = RalmeNix.Paper.ResourceConvert.PaperQuestionConvert;
using RalmeNix.JsonModel.Paper.ModifyPaper;
using RalmeNix.JsonModel.Question.QuestionManager.QuestionDetail;
using RalmeNix.JsonModel.Book.GetAllBookList;
using PaperModel = RalmeNix.JsonModel.Paper.PaperModel;

namespace RalmeNix.Paper.Service
{
    ///<summary>
    /// 试卷插件
    ///</summary>
    public class PaperService : IPaperService
    {
        /// <summary>
        /// 显示查询试题控件
        /// </summary>
        /// <param name="isExamCenter"></param>
        /// <param name="paperLevelList"></param>
        /// <param name="levelQuestions"></param>
        /// <param name="isIntelligenceLearnTest"></param> 
        /// <param name="bookInfo"></param>
        /// <param name="knowledgeInfo"></param>
        /// <returns></returns>
        public UserControl ShowQuestionSelectCtrl(bool isExamCenter, ObservableCollection<PaperLevel> paperLevelList,
            ObservableCollection<RalmeNixModel.Question> levelQuestions,
            bool isIntelligenceLearnTest, BookInfo bookInfo = null, KnowledgeInfo knowledgeInfo = null)
        {
            // A new control is built on every call, so each caller gets its own instance; bookInfo
            // and knowledgeInfo default to null when omitted and are passed on as given.
            return new QueryQuestionControl(isExamCenter, paperLevelList, levelQuestions, isIntelligenceLearnTest, bookInfo, knowledgeInfo);
        }
        /// <summary>
        /// 试题校验
        /// </summary>
        /// <param name="qs"></param>
        /// <returns></returns>
        public List<string> QuestionDetailValidation(RalmeNixModel.Question qs)
        {
            // Returns the helper's list of messages for the question unchanged; how an empty list
            // is read is left to the caller.
            return ValidateMod.QuestionDetailValidation(qs);
        }

        public bool QuestionUploadFile(RalmeNixModel.Question qs)
        {
            // The helper's boolean is returned as is, so the caller decides how to handle a false
            // result.
            return PaperHelp.QuestionUploadFile(qs);
        }

        public List<string> BatchQuestionSave(List<RalmeNixModel.Question> tempQuestionList)
        {
            // Hands the whole list to the helper in one call and returns its list of strings
            // without filtering.
            return PaperHelp.BatchQuestionSave(tempQuestionList);
        }
        /// <summary>
        /// 获取保存新增试卷
        /// </summary>
        /// <param name="view"></param>
        /// <param name="isGameExercise"></param>
        /// <returns></returns>
        public AddMyPapeReq GetSavePaper(PaperModel view, bool isGameExercise)
        {
            // The second argument to the converter is always null here; only the view and the
            // game-exercise flag come from the caller.
            return PaperConvert.GetSavePaper(view, null, isGameExercise);
        }

        /// <summary>
        /// 获取保存修改试卷信息
        /// </summary>
        /// <param name="view"></param>
        /// <param name="isGameExercise"></param>
        /// <returns></returns>
        public ModifyMyPaperReq GetSaveModifyPaper(PaperModel view, bool isGameExercise)
        {
            // Same shape as GetSavePaper, with null as the second argument, but it builds a modify
            // request instead of an add request.
            return PaperConvert.GetSaveModifyPaper(view, null, isGameExercise);
        }


        /// <summary>
        /// 试题统计时处理试题数据
        /// </summary>
        /// <param name="paper"></param>
        public bool IsQuestionEditStats(PaperModel paper)
        {
            // The boolean comes directly from PaperEditValidate for the given paper.
            return PaperEditValidate.IsQuestionEditStats(paper);
        }
        public RalmeNixModel.Question QuestionDetailConvertQuestionDetail(RalmeNixModel.Question questionDetail)
        {
            // Takes and returns the same question type, leaving the conversion rules to the
            // converter.
            return PaperResourceQuestionConverter.QuestionDetailConvertQuestionDetail(questionDetail);
        }


        public void SetImageMillimetreConvertPixel(RalmeNixModel.Question qs)
        {
            // Returns nothing, so the caller gets no result from this call to check.
            PaperHelp.SetImageMillimetreConvertPixel(qs);
        }

        /// <summary>
        /// 试卷校验
        /// </summary>
        /// <param name="paper"></param>
        /// <returns></returns>
        public bool Validate(PaperModel paper, bool isGameExercise, bool isExamCentent)
        {
            // Both flags are passed through in the same order, including the isExamCentent
            // spelling.
            return PaperValidate.Validate(paper, isGameExercise, isExamCentent);
        }


        /// <summary>
        /// 试卷新增、修改试题转化
        /// </summary>
        /// <param name="paper"></param>
        /// <returns></returns>
        public PaperModel ConvertAddModifyPaper(PaperList paper, bool isGamePaperConvert = false)
        {
            // When isGamePaperConvert is omitted it is false, so the converter uses its non-game
            // path unless the caller asks otherwise.
            return ResourceConvert.PublishPaperViewConverter.ConvertAddModifyPaper(paper, isGamePaperConvert);
        }
        /// <summary>
        /// 查询之后的根据查询出来练习册试题详细转化为新增修改的类型
        /// </summary>
        /// <param name="paperQuestion"></param>
        /// <returns></returns>
        public RalmeNixModel.Question ConvertQuestion(PaperQuestionList paperQuestion)
        {
            // Builds an editable question from one queried paper question through the same
            // converter class as ConvertAddModifyPaper.
            return ResourceConvert.PublishPaperViewConverter.ConvertQuestion(paperQuestion);
        }


        /// <summary>
        /// 根据试题ID 获取试题
        /// </summary>
        /// <returns></returns>
        public GetQuestionDetailResp GetQuestionDetail(string questionId)
        {
            // The question id is passed to PaperHelp unchanged, and its response is returned as
            // is.
            return PaperHelp.GetQuestionDetail(questionId);
        }
    }
}
