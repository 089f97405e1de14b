/*
 * Picks the template for a student-answer item: StduentAnswerTemplateStatus 2 gets the subjective
 * template and any other value the objective one. Items that are not UserAnswerInfo fall back to
 * the subjective template.
 */
using RalmeNix.JsonModel.Paper.QuestionAnswerStats;
using System.Windows;
using System.Windows.Controls;

namespace RalmeNix.CommonUIControl.QuestionControl.Controls
{
    public class StudentAnswerTemplate : DataTemplateSelector
    {
        #region 模板

        /// <summary>
        /// Both are assigned from outside; an unassigned one makes SelectTemplate return null.
        /// </summary>
        public DataTemplate ObjectivityAnswerTemplate { get; set; }
        public DataTemplate SubjectivityAnswerTemplate { get; set; }

        #endregion
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            var userAnswerInfo = item as GetQuestionAnswerStatsResp.UserAnswerInfo;
            if (userAnswerInfo == null) return SubjectivityAnswerTemplate;
            if (userAnswerInfo.StduentAnswerTemplateStatus == 2)
            {
                return SubjectivityAnswerTemplate;
            }
            return ObjectivityAnswerTemplate;
        }
    }
}
