using System.Windows.Controls;
using AddinService.Model.TeachTask;
using RalmeNix.MicroCurriculum.ViewModel;

namespace RalmeNix.MicroCurriculum.View
{
    /// <summary>
    /// The discussion tab of MicroCourseResultView, made on first selection by
    /// MicroCourseResultViewModel.InitMicroCourseDiscussView for one child task and class.
    /// </summary>
    public partial class MicroCourseDiscussView : UserControl
    {
        public MicroCourseDiscussView(TeachChildTaskInfo teachChildTask, string classId)
        {
            InitializeComponent();
            DataContext = new MicroCourseDiscussViewModel(teachChildTask, classId);
        }
    }
}
