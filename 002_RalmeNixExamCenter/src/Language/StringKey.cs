/*
 * Supplies the exam center's localized texts to code and XAML through one shared StringKey
 * instance, created the first time LanguageFactory.LanguageKeys is read and reused afterwards.
 * Each StringKey property is a read-only getter that looks up its key with
 * FrameworkElement.TryFindResource on every read and returns the result's ToString. Nothing is
 * cached, so the text follows whichever resource dictionary is loaded at that moment.
 * PropertyChanged is raised only through OnPropertyChanged, which a bound view needs before it
 * re-reads a text after a language switch.
 */
using RalmeNix.GlobalLanguage;
using System.ComponentModel;
using System.Windows;

namespace RalmeNix.ExamCenter.Language
{
    /// <summary>
    /// 本课件语言关键字映射总表
    /// </summary>
    internal static class LanguageFactory
    {
        /// <summary>
        /// Holds the single instance; it stays null until LanguageKeys is first read.
        /// </summary>
        private static StringKey _languageKeys;

        /// <summary>
        /// 得到所有语言关键字映射表
        /// </summary>
        public static StringKey LanguageKeys
        {
            get
            {
                // The ?? assignment creates the instance on first access and returns the same one
                // on every later read. Because StringKey is a FrameworkElement, that first read
                // must happen on an STA thread, as WPF requires for UI elements.
                return _languageKeys ?? (_languageKeys = new StringKey());
            }
        }
    }

    /// <summary>
    /// 本课件语言关键字映射模型
    /// </summary>
    internal class StringKey : FrameworkElement, INotifyPropertyChanged
    {
        #region Properties


        /// <summary>
        /// 考试类型
        /// </summary>
        public string ExamCenter_TestType
        {
            // TryFindResource searches this element's own Resources, then its logical parents
            // (there are none, as the instance is not placed in a tree), then the application's
            // resources and finally theme and system resources. In practice the key must therefore
            // be in an application-level dictionary.
            get { return TryFindResource("ExamCenter_TestType").ToString(); }
        }

        /// <summary>
        /// 考试名称
        /// </summary>
        public string ExamCenter_TestName
        {
            // Unlike FindResource, TryFindResource does not throw on a missing key but returns
            // null, and the ToString call then throws NullReferenceException, so every key here
            // must exist in each loaded language dictionary.
            get { return TryFindResource("ExamCenter_TestName").ToString(); }
        }

        /// <summary>
        /// 班级
        /// </summary>
        public string ExamCenter_Class
        {
            // Each read repeats the lookup, so after the application swaps its language dictionary
            // the next read returns the new text; a binding keeps showing the old text until
            // PropertyChanged is raised.
            get { return TryFindResource("ExamCenter_Class").ToString(); }
        }

        /// <summary>
        /// 提交份数
        /// </summary>
        public string ExamCenter_SubmitNumbers
        {
            // The result goes through ToString, so a resource stored as a string comes back
            // unchanged, while any other object yields its own ToString text.
            get { return TryFindResource("ExamCenter_SubmitNumbers").ToString(); }
        }

        /// <summary>
        /// 班级均分
        /// </summary>
        public string ExamCenter_TheClassAverage
        {
            // XAML binds by property name while the lookup uses the string literal, so renaming
            // one without the other breaks only that side.
            get { return TryFindResource("ExamCenter_TheClassAverage").ToString(); }
        }

        /// <summary>
        /// 及格人数
        /// </summary>
        public string ExamCenter_ThePassingNumber
        {
            get { return TryFindResource("ExamCenter_ThePassingNumber").ToString(); }
        }

        /// <summary>
        /// 考试时间
        /// </summary>
        public string ExamCenter_TestDatetime
        {
            get { return TryFindResource("ExamCenter_TestDatetime").ToString(); }
        }

        /// <summary>
        /// 考试时长
        /// </summary>
        public string ExamCenter_TestOfTime
        {
            get { return TryFindResource("ExamCenter_TestOfTime").ToString(); }
        }

        /// <summary>
        /// 分钟
        /// </summary>
        public string ExamCenter_Min
        {
            get { return TryFindResource("ExamCenter_Min").ToString(); }
        }

        /// <summary>
        /// 为0表示不限制，最大允许输入9999
        /// </summary>
        public string ExamCenter_ZeroForUnlimitedMaxinum9999ameEmpty
        {
            // Here the property name carries an extra ameEmpty suffix that the key lacks; bindings
            // must use the full property name, while dictionaries must define
            // ExamCenter_ZeroForUnlimitedMaxinum9999.
            get { return TryFindResource("ExamCenter_ZeroForUnlimitedMaxinum9999").ToString(); }
        }

        /// <summary>
        /// 考试中成绩等级
        /// </summary>
        public string ExamCenter_ScoreLevel
        {
            get { return TryFindResource("ExamCenter_ScoreLevel").ToString(); }
        }

        /// <summary>
        /// 优秀（90%以上）
        /// </summary>
        public string ExamCenter_Excellent
        {
            // The percentage bands named in these three summaries live only in the resource texts;
            // this class computes and checks no score thresholds.
            get { return TryFindResource("ExamCenter_Excellent").ToString(); }
        }

        /// <summary>
        /// 良好（80%~89%）
        /// </summary>
        public string ExamCenter_Good
        {
            get { return TryFindResource("ExamCenter_Good").ToString(); }
        }

        /// <summary>
        /// 达标（60%~79%）
        /// </summary>
        public string ExamCenter_UpToStandard
        {
            get { return TryFindResource("ExamCenter_UpToStandard").ToString(); }
        }

        /// <summary>
        /// 发布班级
        /// </summary>
        public string ExamCenter_ReleaseClass
        {
            get { return TryFindResource("ExamCenter_ReleaseClass").ToString(); }
        }
        /// <summary>
        /// 此试卷不适合您当前选择的班级使用，请选择其他试卷
        /// </summary>
        public string ExamCenter_ThePaperNotSuitableForYourChoiceClass
        {
            get { return TryFindResource("ExamCenter_ThePaperNotSuitableForYourChoiceClass").ToString(); }
        }

        /// <summary>
        /// 搜索条件：
        /// </summary>
        public string ExamCenter_SearchCondition
        {
            get { return TryFindResource("ExamCenter_SearchCondition").ToString(); }
        }

        /// <summary>
        /// 考试记录
        /// </summary>
        public string ExamCenter_TestRecord
        {
            get { return TryFindResource("ExamCenter_TestRecord").ToString(); }
        }

        /// <summary>
        /// 到总分:
        /// </summary>
        public string ExamCenter_DaoZongfen
        {
            // Keys are matched exactly, so dictionaries must spell DaoZongfen and DaotiManfen the
            // same way as these literals.
            get { return TryFindResource("ExamCenter_DaoZongfen").ToString(); }
        }


        /// <summary>
        /// 总分:
        /// </summary>
        public string ExamCenter_Total
        {
            get { return TryFindResource("ExamCenter_Total").ToString(); }
        }

        /// <summary>
        /// 到提满分:
        /// </summary>
        public string ExamCenter_DaotiManfen
        {
            get { return TryFindResource("ExamCenter_DaotiManfen").ToString(); }
        }

        /// <summary>
        /// 第一题不能上移
        /// </summary>
        public string ExamCenter_TheFirstQuestionCannottMoveUp
        {
            // The key keeps the spelling Cannott; a dictionary entry spelled Cannot would not be
            // found, and this getter would throw.
            get { return TryFindResource("ExamCenter_TheFirstQuestionCannottMoveUp").ToString(); }
        }

        /// <summary>
        /// 最后一题不能下移
        /// </summary>
        public string ExamCenter_TheLastQuestionCannotMoveDown
        {
            get { return TryFindResource("ExamCenter_TheLastQuestionCannotMoveDown").ToString(); }
        }

        /// <summary>
        /// 删除题目
        /// </summary>
        public string ExamCenter_DeleteQuestion
        {
            get { return TryFindResource("ExamCenter_DeleteQuestion").ToString(); }
        }

        /// <summary>
        /// 编辑题目
        /// </summary>
        public string ExamCenter_EditQuestion
        {
            get { return TryFindResource("ExamCenter_EditQuestion").ToString(); }
        }
        
        /// <summary>
        /// 继续选题
        /// </summary>
        public string ExamCenter_ContinueSelect
        {
            get { return TryFindResource("ExamCenter_ContinueSelect").ToString(); }
        }

        /// <summary>
        /// 保存为试卷
        /// </summary>
        public string ExamCenter_SaveAsPaper
        {
            get { return TryFindResource("ExamCenter_SaveAsPaper").ToString(); }
        }

        /// <summary>
        /// 层
        /// </summary>
        public string ExamCenter_Layer
        {
            get { return TryFindResource("ExamCenter_Layer").ToString(); }
        }

        /// <summary>
        /// 该题有错误
        /// </summary>
        public string ExamCenter_QuestionHasErrors
        {
            get { return TryFindResource("ExamCenter_QuestionHasErrors").ToString(); }
        }

        /// <summary>
        /// 题目数据出错
        /// </summary>
        public string ExamCenter_QuestionSomethingWrong
        {
            get { return TryFindResource("ExamCenter_QuestionSomethingWrong").ToString(); }
        }

        /// <summary>
        /// 试卷编辑完成，但没有做任何修改
        /// </summary>
        public string ExamCenter_NoModificationsPaper
        {
            get { return TryFindResource("ExamCenter_NoModificationsPaper").ToString(); }
        }

        /// <summary>
        /// 试卷修改成功
        /// </summary>
        public string ExamCenter_PaperModifySuccessfully
        {
            get { return TryFindResource("ExamCenter_PaperModifySuccessfully").ToString(); }
        }

        /// <summary>
        /// 题目加载中
        /// </summary>
        public string ExamCenter_Loading
        {
            get { return TryFindResource("ExamCenter_Loading").ToString(); }
        }

        /// <summary>
        /// 当前没有需要编辑的试卷书
        /// </summary>
        public string ExamCenter_NoBookNeedCreate
        {
            get { return TryFindResource("ExamCenter_NoBookNeedCreate").ToString(); }
        }

        /// <summary>
        /// 试卷集名称不能为空
        /// </summary>
        public string ExamCenter_BookNameCantEmpty
        {
            get { return TryFindResource("ExamCenter_BookNameCantEmpty").ToString(); }
        }

        /// <summary>
        /// 添加试卷集
        /// </summary>
        public string ExamCenter_AddBook
        {
            get { return TryFindResource("ExamCenter_AddBook").ToString(); }
        }

        /// <summary>
        /// 请先添加试卷集
        /// </summary>
        public string ExamCenter_AddBookFirst
        {
            get { return TryFindResource("ExamCenter_AddBookFirst").ToString(); }
        }

        /// <summary>
        /// 添加章节
        /// </summary>
        public string ExamCenter_AddChapter
        {
            get { return TryFindResource("ExamCenter_AddChapter").ToString(); }
        }

        /// <summary>
        /// 最大字号15号字！
        /// </summary>
        public string ExamCenter_MaxFontSize15
        {
            // The 15 in this key's name is only part of the key; this getter enforces no font size
            // limit.
            get { return TryFindResource("ExamCenter_MaxFontSize15").ToString(); }
        }

        /// <summary>
        ///新建试卷
        /// </summary>
        public string ExamCenter_NewPaper
        {
            get { return TryFindResource("ExamCenter_NewPaper").ToString(); }
        }

        /// <summary>
        /// 选题
        /// </summary>
        public string ExamCenter_SelectQuestion
        {
            get { return TryFindResource("ExamCenter_SelectQuestion").ToString(); }
        }

        /// <summary>
        /// 选题
        /// </summary>
        public string ExamCenter_ChioceQuestion
        {
            // SelectQuestion and ChioceQuestion read different keys, so each needs its own
            // dictionary entry even if both texts are the same.
            get { return TryFindResource("ExamCenter_ChioceQuestion").ToString(); }
        }

        /// <summary>
        /// 确定要删除 
        /// </summary>
        public string ExamCenter_DeletePaper
        {
            // This class does no string formatting; ExamCenter_DeletePaper and
            // ExamCenter_DeletePaper2 are each resolved on their own.
            get { return TryFindResource("ExamCenter_DeletePaper").ToString(); }
        }

        /// <summary>
        /// 的试卷？删除后无法恢复，请确认！
        /// </summary>
        public string ExamCenter_DeletePaper2
        {
            get { return TryFindResource("ExamCenter_DeletePaper2").ToString(); }
        }

        /// <summary>
        /// Follows the same lookup as its neighbours, with the key spelled ContNull.
        /// </summary>
        public string ExamCenter_QuestionOrderContNull
        {
            get { return TryFindResource("ExamCenter_QuestionOrderContNull").ToString(); }
        }

        /// <summary>
        /// 题位置只能是大于等于1的整数
        /// </summary>
        public string ExamCenter_QuestionOrderMustPositiveIntegers
        {
            // The position rules in these summaries are message texts only; this class does not
            // validate a question position.
            get { return TryFindResource("ExamCenter_QuestionOrderMustPositiveIntegers").ToString(); }
        }

        /// <summary>
        /// 题位置不能为0
        /// </summary>
        public string ExamCenter_QuestionOrderCantZero
        {
            get { return TryFindResource("ExamCenter_QuestionOrderCantZero").ToString(); }
        }

        /// <summary>
        /// 题位置不能大于题目总数
        /// </summary>
        public string ExamCenter_QuestionOrderError
        {
            get { return TryFindResource("ExamCenter_QuestionOrderError").ToString(); }
        }

        /// <summary>
        /// 请先输入优秀分数
        /// </summary>
        public string ExamCenter_GoodScoreError
        {
            // The numbered variants (Error, Error2, Error3) are independent keys; adding another
            // means adding a property and a matching entry in every language dictionary.
            get { return TryFindResource("ExamCenter_GoodScoreError").ToString(); }
        }

        /// <summary>
        /// 优秀分数不能为0
        /// </summary>
        public string ExamCenter_GoodScoreError2
        {
            get { return TryFindResource("ExamCenter_GoodScoreError2").ToString(); }
        }

        /// <summary>
        /// 优秀分数不能大于总分
        /// </summary>
        public string ExamCenter_GoodScoreError3
        {
            get { return TryFindResource("ExamCenter_GoodScoreError3").ToString(); }
        }

        /// <summary>
        /// 请先输入及格分数
        /// </summary>
        public string ExamCenter_PassScoreError
        {
            get { return TryFindResource("ExamCenter_PassScoreError").ToString(); }
        }

        /// <summary>
        /// 及格分数不能为0
        /// </summary>
        public string ExamCenter_PassScoreError2
        {
            get { return TryFindResource("ExamCenter_PassScoreError2").ToString(); }
        }

        /// <summary>
        /// 及格分数不能大于总分
        /// </summary>
        public string ExamCenter_PassScoreError3
        {
            get { return TryFindResource("ExamCenter_PassScoreError3").ToString(); }
        }

        /// <summary>
        /// 试卷尚未保存，是否退出？
        /// </summary>
        public string ExamCenter_PassNotSaved
        {
            get { return TryFindResource("ExamCenter_PassNotSaved").ToString(); }
        }

        /// <summary>
        /// 新建
        /// </summary>
        public string ExamCenter_NewBook
        {
            get { return TryFindResource("ExamCenter_NewBook").ToString(); }
        }

        /// <summary>
        /// 试卷集名称已被使用
        /// </summary>
        public string ExamCenter_BookIsUsing
        {
            get { return TryFindResource("ExamCenter_BookIsUsing").ToString(); }
        }

        /// <summary>
        /// 目录
        /// </summary>
        public string ExamCenter_Catalog
        {
            get { return TryFindResource("ExamCenter_Catalog").ToString(); }
        }

        /// <summary>
        /// 您确认要删除
        /// </summary>
        public string ExamCenter_Book
        {
            get { return TryFindResource("ExamCenter_Book").ToString(); }
        }

        /// <summary>
        /// 平删除吗？删除后数据将会随之丢失
        /// </summary>
        public string ExamCenter_DeletePaper3
        {
            get { return TryFindResource("ExamCenter_DeletePaper3").ToString(); }
        }

        /// <summary>
        /// 删除成功
        /// </summary>
        public string ExamCenter_DeleteSuccess
        {
            get { return TryFindResource("ExamCenter_DeleteSuccess").ToString(); }
        }

        /// <summary>
        /// 该试卷集还在使用中,不能删除。
        /// </summary>
        public string ExamCenter_CantDeleteUsingBook
        {
            get { return TryFindResource("ExamCenter_CantDeleteUsingBook").ToString(); }
        }

        /// <summary>
        /// 确认发布试卷
        /// </summary>
        public string ExamCenter_ReleasePaper
        {
            get { return TryFindResource("ExamCenter_ReleasePaper").ToString(); }
        }

        /// <summary>
        /// 试卷保存成功
        /// </summary>
        public string ExamCenter_PaperSaveSuccess
        {
            get { return TryFindResource("ExamCenter_PaperSaveSuccess").ToString(); }
        }

        /// <summary>
        /// 寄回批改
        /// </summary>
        public string ExamCenter_SendBackExam
        {
            // Every getter in this region follows one pattern, so a new text is added as another
            // read-only property whose string literal matches a key in each language dictionary.
            // With no setter, bindings to these properties can only be one-way.
            get { return TryFindResource("ExamCenter_SendBackExam").ToString(); }
        }
        #endregion

        #region [  INotifyPropertyChanged Implementation  ]

        /// <summary>
        /// ProprtyChanged Event(More Info : http://msdn.microsoft.com/en-us/library/system.componentmodel.inotifypropertychanged.aspx)
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// This Method is always called by inheritance class when ProprertyChanged event raise up.
        /// </summary>
        /// <param name="e">PropertyChangedEventArgs</param>
        public void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            // The null check covers the case with no subscribers. Because the getters have no
            // backing fields, raising this with an empty or null property name makes every binding
            // to this object re-read all texts at once, e.g. after a language change.
            if (PropertyChanged != null)
                PropertyChanged(this, e);
        }
        #endregion
    }
}
