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

        /// <summary>
        /// The class results load when the result tab first shows this view; later showings take
        /// the background path that merges changes.
        /// </summary>
        private void ExaminationClassResultView_OnLoaded(object sender, RoutedEventArgs e)
        {
            var viewModel = DataContext as ExaminationClassResultViewModel;
            if (viewModel != null)
            {
                viewModel.LoadCommand.Execute(null);
            }
        }
        
    }
}
