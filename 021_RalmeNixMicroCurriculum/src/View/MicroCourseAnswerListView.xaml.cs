using System.Windows.Controls;

namespace RalmeNix.MicroCurriculum.View
{
    /// <summary>
    /// The answer list tab of MicroCourseResultView; its DataContext is the result view model's
    /// AnswerListViewModel (set in XAML there).
    /// </summary>
    public partial class MicroCourseAnswerListView : UserControl
    {
        public MicroCourseAnswerListView()
        {
            InitializeComponent();
        }
    }
}
