using RalmeNix.TaskRecord.ViewModel.Examination;
using System.Windows;
using System.Windows.Controls;
using AddinService.Model.TeachTask;
using MelroRex.LaunchUtils;

namespace RalmeNix.TaskRecord.View.Examination
{
    /// <summary>
    /// ExaminationClassResultView.xaml 的交互逻辑
    /// </summary>
    public partial class ExaminationClassResultView : UserControl
    {
       
        /// <summary>
        /// Builds the class result view; its DataContext comes from the parent's
        /// ClassResultViewModel binding.
        /// </summary>
        public ExaminationClassResultView()
        {
            InitializeComponent();
        }
        
    }
}
