using RalmeNix.JsonModel.Paper.QuestionAnswerStats;
using RalmeNix.LaunchMVVM.ViewModel;

namespace AddinService.Model.Paper
{
    /// <summary>
    /// 题目章节类
    /// </summary>
    public class QuestionChapterParam
    {
        /// <summary>
        /// Together with CatalogId, identifies the book and catalog position of a question.
        /// </summary>
        public string BookId { get; set; }
        public string CatalogId { get; set; }
    }

    /// <summary>
    /// 评语预览参数类
    /// </summary>
    public class QuestionEvaluateParam
    {
        /// <summary>
        /// 班级id,在交作业报告页面需要用到该字段
        /// </summary>
        public string ClassId { get; set; }
        /// <summary>
        /// 任务发布ID,交作业报告页面不用填写
        /// </summary>
        public string PublishId { get; set; }
        /// <summary>
        /// 最顶层的问题Id
        /// </summary>
        public string QuestionId { get; set; }
        /// <summary>
        /// 直接父Id（如果有）
        /// </summary>
        public string ParentQuestionId { get; set; }
        /// <summary>
        /// 评语关闭设置标识
        /// </summary>
        public bool EvaluateClosed { get; set; }
    }
}
