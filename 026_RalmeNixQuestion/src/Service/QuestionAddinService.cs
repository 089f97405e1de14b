/*
 * Implements the add-in question service. It creates the question editing window and the publish
 * control, and answers questions about a PublishQuestionControl that the caller already holds.
 * OnPublishQuestionComplete is copied into each QuestionEdit window at creation.
 * OnPaperQuestionEdit is raised after a paper-question save that the view model marks successful.
 * Intelligence-learn-test support is decided from the question's type level; for 组合题 and 综合题 it is
 * decided from each child's type level as well. Calls that receive a control other than a
 * PublishQuestionControl return false or do nothing.
 */
using RalmeNix.BusinessCommon;
using RalmeNix.JsonModel.Enum;
using RalmeNix.JsonModel.Game.getGameTemplate;
using RalmeNix.JsonModel.Question;
using RalmeNix.JsonModel.Question.QuestionManager;
using RalmeNix.JsonModel.Question.QuestionManager.AddQuestion;
using RalmeNix.JsonModel.Question.QuestionManager.QuestionDetail;
using RalmeNix.Question.View.QuestionEditControl;
using MelroRex.LaunchUtils;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using AddinService.Enum.Resource;
using RalmeNix.Core;
using RalmeNix.Question.ViewModel;

namespace RalmeNix.Question.Service
{
    class QuestionAddinService : AddinService.Interface.Question.Service.IQuestionService
    {
        public System.Action<string> OnPublishQuestionComplete { get; set; }

        public Window ShowQuestionEdit(RalmeNix.JsonModel.Question.QuestionManager.QuestionType type, string questionId, bool isGamePaperAddQuestion
            , System.Collections.Generic.List<RalmeNix.JsonModel.Game.getGameTemplate.GetGameTemplateRsp.QuestionRule> questionRuleList
            , bool isExamModifyQuestion = false, bool isCreateEnglishCommposition = false, bool isIntelligenceLearnTest = false, RalmeNix.JsonModel.Book.GetAllBookList.BookInfo bookInfo = null, RalmeNix.JsonModel.Book.GetAllBookList.KnowledgeInfo knowledgeInfo = null)
        {
            // The window is only constructed and configured here; showing it is left to the
            // caller. The callback is captured at this point, so assigning
            // OnPublishQuestionComplete later does not reach windows that already exist.
            return new RalmeNix.Question.View.QuestionEditControl.QuestionEdit() { type = type, QuestionId = questionId, IsGamePaperAddQuestion = isGamePaperAddQuestion, QuestionRuleList = questionRuleList, IsExamModifyQuestion = isExamModifyQuestion, IsCreateEnglishCommposition = isCreateEnglishCommposition, IsIntelligenceLearnTest = isIntelligenceLearnTest,BookInfo = bookInfo,KnowledgeInfo = knowledgeInfo,OnPublishQuestionComplete = OnPublishQuestionComplete};
        }

        public System.Windows.Controls.UserControl ShowQuestionControl(QuestionType type, GetQuestionDetailResp.Question questionDetail, bool isGamePaperAddQuestion, 
            System.Collections.Generic.List<GetGameTemplateRsp.QuestionRule> questionRuleList, bool isPaperQuestionModify = false,
            bool isModifyImportQuestion = false, bool isExamModifyQuestion = false
            )
        {
            return new PublishQuestionControl(type, questionDetail, isGamePaperAddQuestion, questionRuleList,
                isPaperQuestionModify,  isModifyImportQuestion,  isExamModifyQuestion);
        }

        public System.Action<object> OnPaperQuestionEdit { get; set; }

        public void PaperQuetsionEditSave(UserControl questionEditControl)
        {
            // Any other control type is silently ignored.
            var publish = questionEditControl as PublishQuestionControl;
            if (publish != null)
            {
                // The save runs first. Its returned copy is passed on only when the view model
                // reports IsSaveSuccess and a handler is attached.
                var copyQuestion = publish.PaperQuestionEditSave();
                if (publish.PublishQuestionVm != null)
                {
                    if (publish.PublishQuestionVm.IsSaveSuccess&&OnPaperQuestionEdit!=null)
                    {
                        OnPaperQuestionEdit(copyQuestion);
                    }
                }
            }
        }


        public bool IsQuestionLackOfKnowledge(UserControl questionEditControl)
        {
            // The check is switched off unless the XMHZWLLJY config value equals "1"; with any
            // other value no question is reported as lacking knowledge.
            if (!Equals(BusinessFactory.GetInstance().GetAppConfigService().GetAppConfigOptionalValue(ConfigKeyEnum.XMHZWLLJY, false), "1"))
            {
                  return false;
            }
            var publish = questionEditControl as PublishQuestionControl;
            // True only for a PublishQuestionControl whose current question exists and whose
            // knowledge list CollectionUtils.IsEmpty reports as empty.
            return publish != null && publish.PublishQuestionVm != null
                   && publish.PublishQuestionVm.ThisQuestion != null &&
                   CollectionUtils.IsEmpty(publish.PublishQuestionVm.ThisQuestion.knowledgelist);
        }


        /// <summary>
        /// Applies the same type-level rules to a child question as the top-level check does,
        /// except for the composite cases. A null child, or one with no typelevel, is unsupported.
        /// </summary>
        private bool CheckChildCheckIsSupportIntelligenceLearnTest(RalmeNix.JsonModel.Question.QuestionManager.AddQuestion.GetQuestionAddReq.Childquestionlist childquestionlist)
        {
            if (childquestionlist == null)
            {
                return false;
            }
            if (string.IsNullOrEmpty(childquestionlist.typelevel))
            {
                return false;
            }
            var level = MelroRex.LaunchUtils.EnumUtils.StringToEnum<AddinService.Enum.Question.QuestionTypeLevelEnum>(childquestionlist.typelevel);
            switch (level)
            {
                case AddinService.Enum.Question.QuestionTypeLevelEnum.SingQuestion:
                case AddinService.Enum.Question.QuestionTypeLevelEnum.MultipleQuestion:
                case AddinService.Enum.Question.QuestionTypeLevelEnum.JudgeQuestion:
                case AddinService.Enum.Question.QuestionTypeLevelEnum.选词填空题:
                    {
                        return true;
                    }
                case AddinService.Enum.Question.QuestionTypeLevelEnum.ShortAnswerQuestion:
                    {
                        // A short-answer question counts only when isautomark is exactly "1".
                        if (!string.IsNullOrEmpty(childquestionlist.isautomark)
                            &&
                            childquestionlist.isautomark == "1")
                        {
                            return true;
                        }
                        return false;
                    }
                default: return false;
            }
        }
        public bool CheckIsSupportIntelligenceLearnTest(UserControl questionEditControl)
        {
            var publish = questionEditControl as PublishQuestionControl;
            // A null question, or one without a typelevel, is unsupported.
            if (publish == null || publish.PublishQuestionVm.ThisQuestion == null)
            {
                return false;
            }
            var question = publish.PublishQuestionVm.ThisQuestion;
            if (string.IsNullOrEmpty(question.typelevel))
            {
                return false;
            }
            var currLevel = MelroRex.LaunchUtils.EnumUtils.StringToEnum<AddinService.Enum.Question.QuestionTypeLevelEnum>(question.typelevel);
            switch (currLevel)
            {
                case AddinService.Enum.Question.QuestionTypeLevelEnum.SingQuestion:
                case AddinService.Enum.Question.QuestionTypeLevelEnum.MultipleQuestion:
                case AddinService.Enum.Question.QuestionTypeLevelEnum.JudgeQuestion:
                case AddinService.Enum.Question.QuestionTypeLevelEnum.选词填空题:
                    {
                        return true;
                    }
                case AddinService.Enum.Question.QuestionTypeLevelEnum.ShortAnswerQuestion:
                    {
                        if (!string.IsNullOrEmpty(question.isautomark)
                            &&
                            question.isautomark == "1")
                        {
                            return true;
                        }
                        return false;
                    }
                // Composite questions need at least one child, and every child must pass. For
                // example, a 组合题 with a single-choice child and a short-answer child whose
                // isautomark is "0" returns false at the second child.
                case AddinService.Enum.Question.QuestionTypeLevelEnum.组合题:
                case AddinService.Enum.Question.QuestionTypeLevelEnum.综合题:
                    {
                        if (CollectionUtils.IsEmpty(question.childquestionlist))
                        {
                            return false;
                        }
                        foreach (var childquestionlist in question.childquestionlist)
                        {
                            if (!CheckChildCheckIsSupportIntelligenceLearnTest(childquestionlist))
                            {
                                return false;
                            }
                        }
                        return true;
                    }
                default: return false;
            }
        }

         /// <summary>
        /// 将试题详情转换为试题录入界面模型
        /// </summary>
        public RalmeNix.JsonModel.Question.QuestionManager.AddQuestion.GetQuestionAddReq.Questionlist ConvertQuestionDetailToQuestionAdd(RalmeNix.JsonModel.Question.QuestionManager.QuestionDetail.GetQuestionDetailResp.Question detail)
        {
            // The conversion itself lives in QuestionConvertToView; this method only exposes it
            // through the service interface.
            return RalmeNix.CommonUIControl.Converts.QuestionConvert.QuestionConvertToView.ConvertQuestionDetailToQuestionAdd(detail);
        }
    }
}
