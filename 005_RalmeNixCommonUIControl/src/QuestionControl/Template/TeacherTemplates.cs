using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using RalmeNix.CommonUIControl.QuestionControl.Controls;
using RalmeNix.JsonModel.Paper.QuestionAnswerStats;

namespace RalmeNix.CommonUIControl.QuestionControl.Template
{
    /// <summary>
    /// The templates of the teacher's answer statistics (StudentAnswerDetail): one student answer
    /// is shown by ObjectivityAnswerCtrl, or by SubjectivityAnswerCtrl when it is a subjective
    /// answer (StduentAnswerTemplateStatus 2, as StudentAnswerTemplate decides).
    /// </summary>
    public class TeacherAnswerTemplate : DataTemplateSelector
    {
        private static readonly DataTemplate ObjectivityAnswerTemplate = TemplateOf(typeof(ObjectivityAnswerCtrl));
        private static readonly DataTemplate SubjectivityAnswerTemplate = TemplateOf(typeof(SubjectivityAnswerCtrl));

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            var userAnswerInfo = item as GetQuestionAnswerStatsResp.UserAnswerInfo;
            if (userAnswerInfo == null || userAnswerInfo.StduentAnswerTemplateStatus == 2)
                return SubjectivityAnswerTemplate;
            return ObjectivityAnswerTemplate;
        }

        internal static DataTemplate TemplateOf(System.Type controlType)
        {
            var template = new DataTemplate { VisualTree = new FrameworkElementFactory(controlType) };
            template.Seal();
            return template;
        }
    }

    /// <summary>
    /// The stem of an objective question in the statistics: its text.
    /// </summary>
    public class TeacherObjectivityQuestionStemTemplate : DataTemplate
    {
        public TeacherObjectivityQuestionStemTemplate()
        {
            var text = new FrameworkElementFactory(typeof(TextBlock));
            text.SetValue(TextBlock.TextWrappingProperty, TextWrapping.Wrap);
            text.SetBinding(TextBlock.TextProperty, new Binding());
            VisualTree = text;
        }
    }

    /// <summary>
    /// One blank of a fill-in question in the statistics: its name.
    /// </summary>
    public class TeacherBlankInfoTemplate : DataTemplate
    {
        public TeacherBlankInfoTemplate()
        {
            DataType = typeof(GetQuestionAnswerStatsResp.BlankInfo);
            var text = new FrameworkElementFactory(typeof(TextBlock));
            text.SetBinding(TextBlock.TextProperty, new Binding("BlankName"));
            VisualTree = text;
        }
    }

    /// <summary>
    /// The answers listed under a child question: student answers as TeacherAnswerTemplate shows
    /// them, blanks by their name.
    /// </summary>
    public class TeacherChildAnswerTemplateSelector : DataTemplateSelector
    {
        private static readonly TeacherAnswerTemplate AnswerTemplate = new TeacherAnswerTemplate();
        private static readonly DataTemplate BlankTemplate = new TeacherBlankInfoTemplate();

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            if (item is GetQuestionAnswerStatsResp.BlankInfo) return BlankTemplate;
            return AnswerTemplate.SelectTemplate(item, container);
        }
    }
}
