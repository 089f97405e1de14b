/*
 * Defines the question-editing service that the add-in host calls to open question editors and
 * work with the edited result. ShowQuestionEdit returns a whole Window, and ShowQuestionControl
 * returns only a UserControl that a caller embeds in its own UI. Four members take an editing
 * UserControl, the same type ShowQuestionControl hands out: PaperQuetsionEditSave,
 * IsQuestionLackOfKnowledge and CheckIsSupportIntelligenceLearnTest, with ShowQuestionEdit and
 * ShowQuestionControl producing the editors they act on. Results flow back through two settable
 * delegate properties instead of events.
 */
using System;
using System.Collections.Generic;
using RalmeNix.JsonModel.Question.QuestionManager;
using System.Windows.Controls;
using RalmeNix.JsonModel.Question.QuestionManager.QuestionDetail;
using RalmeNix.JsonModel.Game.getGameTemplate;
using System.Windows;
using RalmeNix.JsonModel.Question.QuestionManager.AddQuestion;
using RalmeNix.JsonModel.Book.GetAllBookList;

namespace AddinService.Interface.Question.Service
{
    /// <summary>
    /// Callers depend only on this contract. The many optional bool flags on the show methods
    /// select an editing context, so a new context usually means another defaulted parameter.
    /// </summary>
    public interface IQuestionService
    {
        /// <summary>
        /// Settable callback that receives a string when publishing completes. Because it is a
        /// delegate-typed property rather than an event, assigning it with = replaces any handler
        /// set before.
        /// </summary>
        Action<string> OnPublishQuestionComplete { get; set; }

        #region 题目编辑

        /// <summary>
        /// 加载题目编辑框
        /// </summary>
        /// <param name="type">题目类型</param>
        /// <param name="questionId">题目id</param>
        /// <param name="isGamePaperAddQuestion">是否是游戏试卷新增题目</param>
        /// <param name="questionRuleList">附加规则列表</param>
        /// <param name="isExamModifyQuestion">是否是课堂检测修改题目</param>
        /// <param name="isCreateEnglishCommposition">是否是创建英语作文</param>
        /// <param name="isIntelligenceLearnTest">是否是智能学习测试</param>
        /// <param name="bookInfo">教材信息</param>
        /// <param name="knowledgeInfo">知识点信息</param>
        Window ShowQuestionEdit(RalmeNix.JsonModel.Question.QuestionManager.QuestionType type, string questionId, bool isGamePaperAddQuestion, List<GetGameTemplateRsp.QuestionRule> questionRuleList, bool isExamModifyQuestion = false, bool isCreateEnglishCommposition = false, bool isIntelligenceLearnTest = false, RalmeNix.JsonModel.Book.GetAllBookList.BookInfo bookInfo = null, RalmeNix.JsonModel.Book.GetAllBookList.KnowledgeInfo knowledgeInfo = null);

        /// <summary>
        /// 加载试题浏览控件（选择题、判断题、连线题和填空题）
        /// </summary>
        UserControl ShowQuestionControl(RalmeNix.JsonModel.Question.QuestionManager.QuestionType type, GetQuestionDetailResp.Question questionDetail, bool isGamePaperAddQuestion, List<GetGameTemplateRsp.QuestionRule> questionRuleList, bool isPaperQuestionModify = false, bool isModifyImportQuestion = false, bool isExamModifyQuestion = false);

        /// <summary>
        /// 获取试题上传请求对象
        /// </summary>
        GetQuestionAddReq.Questionlist ConvertQuestionDetailToQuestionAdd(GetQuestionDetailResp.Question detail);
        /// <summary>
        /// 试题编辑完成后执行的操作
        /// </summary>
        Action<object> OnPaperQuestionEdit { get; set; }

        /// <summary>
        /// 试题编辑页面点击保存按钮的操作
        /// 这个操作仅限于PaperQuestionController类发起
        /// </summary>
        void PaperQuetsionEditSave(UserControl questionEditControl);
        /// <summary>
        /// 试题是否存在缺乏知识点的情况
        /// </summary>
        bool IsQuestionLackOfKnowledge(System.Windows.Controls.UserControl questionEditControl);

        /// <summary>
        /// 检查题目是否支持智能同步练习（习题本的基础上，判断知识点是否和教材知识点相关联）
        /// </summary>
        bool CheckIsSupportIntelligenceLearnTest(UserControl questionEditControl);
        #endregion
    }
}
