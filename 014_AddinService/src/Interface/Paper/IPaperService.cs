using RalmeNix.JsonModel.Paper;
using RalmeNix.JsonModel.Paper.AddMyPaper;
using RalmeNix.JsonModel.Paper.GetPaperInfo;
using PaperLevel = RalmeNix.JsonModel.Paper.GetPaperInfo.PaperLevel;
using RalmeNix.JsonModel.Paper.ModifyPaper;  
using RalmeNix.JsonModel.Question.QuestionManager.QuestionDetail;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Controls;


namespace AddinService.Interface.Paper
{
    /// <summary>
    /// Paper and question editing, validation and conversion.
    /// </summary>
    public interface IPaperService
    {
        /// <summary>
        /// 验证试题是否存在图片是否正确
        /// </summary>
        /// <param name="qs"></param>
        /// <returns></returns>
        List<string> QuestionDetailValidation(GetQuestionDetailResp.Question qs);
        /// <summary>
        /// 试题详情
        /// </summary>
        /// <param name="questionId"></param>
        /// <returns></returns>
        GetQuestionDetailResp GetQuestionDetail(string questionId);
        /// <summary>
        /// 显示试题UserControl
        /// </summary> 
        /// <returns>试题选择UserControl</returns> 
        UserControl ShowQuestionSelectCtrl(bool isExamCenter, ObservableCollection<PaperLevel> paperLevelList, ObservableCollection<GetQuestionDetailResp.Question> levelQuestions, bool isIntelligenceLearnTest, RalmeNix.JsonModel.Book.GetAllBookList.BookInfo bookInfo = null, RalmeNix.JsonModel.Book.GetAllBookList.KnowledgeInfo knowledgeInfo = null);
        /// <summary>
        /// 验证试卷信息是否完整{true验证成功 false验证失败}
        /// </summary>
        /// <returns></returns> 
        bool Validate(PaperModel paper, bool isGameExercise, bool isExamCentent);
        /// <summary>
        /// 试题上传文件
        /// </summary>
        /// <returns></returns>
        bool QuestionUploadFile(GetQuestionDetailResp.Question qs);
        /// <summary>
        /// 批量试题保存
        /// </summary>
        /// <returns></returns>
        List<string> BatchQuestionSave(List<GetQuestionDetailResp.Question> tempQuestionList);
        /// <summary>
        /// 试卷详情转新建试卷
        /// </summary>
        /// <param name="view"></param>
        /// <param name="isGameExercise">是否游戏类型试卷</param>
        /// <returns></returns>
        AddMyPapeReq GetSavePaper(PaperModel view, bool isGameExercise);
        /// <summary>
        /// 试卷详情转修改试卷
        /// </summary>
        /// <param name="view"></param>
        /// <param name="isGameExercise">是否游戏类型试卷</param>
        /// <returns></returns>
        ModifyMyPaperReq GetSaveModifyPaper(PaperModel view, bool isGameExercise);
        /// <summary>
        /// 试卷中是否存在修改的试题{ture存在修改 false未修改}
        /// </summary>
        /// <param name="paper"></param>
        /// <returns></returns>
        bool IsQuestionEditStats(PaperModel paper);
        /// <summary>
        /// 将试题详情转换为可编辑的试题详情
        /// </summary>
        /// <param name="questionDetail"></param>
        /// <returns></returns>
        GetQuestionDetailResp.Question QuestionDetailConvertQuestionDetail(GetQuestionDetailResp.Question questionDetail);
        /// <summary>
        /// 试题图片转换毫米为像素
        /// </summary>
        /// <param name="qs"></param>
        void SetImageMillimetreConvertPixel(GetQuestionDetailResp.Question qs);
        /// <summary>
        /// 试卷详情转为新建试卷详情和修改试卷详情
        /// </summary>
        /// <param name="paper"></param>
        /// <param name="isGamePaperConvert">是否游戏试卷转换</param>
        /// <returns></returns>
        PaperModel ConvertAddModifyPaper(PaperList paper,bool isGamePaperConvert=false);
        /// <summary>
        /// 试卷试题转换为新建试卷试题和编辑试题详情
        /// </summary>
        /// <param name="paperQuestion"></param>
        /// <returns></returns>
        GetQuestionDetailResp.Question ConvertQuestion(PaperQuestionList paperQuestion);
    }
}
